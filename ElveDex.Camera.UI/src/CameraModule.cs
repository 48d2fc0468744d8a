/*
 * Registers the camera services, the video preview document factory, the camera URI provider and
 * the camera list panel with the service locator. Ribbon and URI scheme setup is handed to a
 * nested startable, which gets its dependencies through its constructor. In Start, it adds the
 * capture tab to the ribbon and binds the camera URI provider to the videopreview scheme, which
 * CameraListViewModel later looks up by the same name.
 */
namespace ElveDex.Camera.UI
{
    using System;

    using Catel.IoC;

    using ElveDex.Camera.Control;
    using ElveDex.Camera.Services;
    using ElveDex.Camera.UI.Services;
    using ElveDex.Camera.UI.ViewModels;
    using ElveDex.Common.IoC;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.Services.UriResolution;
    using ElveDex.Common.ViewModels;

    public class CameraModule : IModule
    {
        /// <summary>
        /// Key under which Start registers the capture tab with the ribbon service.
        /// </summary>
        public static readonly Uri CaptureTabUri = new Uri("ribbon:tabs/tabCapture");

        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterTypeAndInstantiate<ICameraAggregatorService, CameraAggregatorService>();
            serviceLocator.RegisterTypeAndInstantiate<ICameraManager, CameraManager>();

            serviceLocator.RegisterStartable<StartableWithRegister>();

            serviceLocator.RegisterTypeAndInstantiate<ICameraControlService, CameraControlService>();
            serviceLocator.RegisterTypeAndInstantiate<ICameraRenderingService, CameraRenderingService>();

            // The factory is keyed by the full name of the parameters type, so any lookup for
            // video preview documents must pass that same string as the tag.
            serviceLocator.RegisterType<IDocumentFactory, VideoPreviewDocumentFactory>(
                typeof(VideoPreviewDocumentFactoryParameters).FullName);

            serviceLocator.RegisterType<CameraUriProvider>();

            // Registered as a DockableViewModelBase under ModelId, the same constant the view
            // model uses as its ContentId, and as transient, so each resolve builds a new panel.
            serviceLocator.RegisterType<DockableViewModelBase, CameraListViewModel>(CameraListViewModel.ModelId,
                RegistrationType.Transient, true);
        }

        private class StartableWithRegister : IStartable
        {
            private readonly CameraUriProvider cameraUriProvider;
            private readonly IRibbonService ribbonService;

            private readonly IUriResolver uriResolver;

            public StartableWithRegister(IRibbonService ribbonService,
                IUriResolver uriResolver,
                CameraUriProvider cameraUriProvider)
            {
                this.ribbonService = ribbonService;
                this.uriResolver = uriResolver;
                this.cameraUriProvider = cameraUriProvider;
            }

            void IStartable.Start()
            {
                ribbonService.RegisterTab(CaptureTabUri, typeof(CaptureRibbonTabViewModel))
                    .WithOrder(1000);

                // This scheme string must stay identical to the one CameraListViewModel passes to
                // GetUriProviderByScheme when it builds preview URIs.
                uriResolver.RegisterUriProviderForScheme(cameraUriProvider, "videopreview");
            }
        }
    }
}
