/*
 * Registers the imaging module's services, image encoders, shared-data singletons, document
 * factory and dockable view models in the service locator. It also registers two startables that
 * run later with their dependencies injected. StartableWithRegister adds ribbon tabs, backstage
 * entries, view naming conventions, URI providers and open-file filters. Startable watches the
 * active image editor and pushes the ScaleBarModel found among its image's extra-info items into a
 * subject registered with the shared scale bar data service. It pushes again whenever the editor's
 * Image or the image's ExtraInfoItems property changes.
 */
using System;
using System.Linq;
using Catel.IoC;
using Catel.Logging;
using ElveDex.Common.IoC;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Common.Tools;
using ElveDex.Imaging.Codecs;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using ElveDex.Imaging.UI.Interfaces;
using ElveDex.Imaging.UI.Services;
using ElveDex.Imaging.UI.ViewModels;
using ElveDex.Imaging.ViewModels;
using Catel.MVVM;
using System.Reactive.Subjects;
using ElveDex.Common.ViewModels;

namespace ElveDex.Imaging.UI
{
    using Fluent;
    using System;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Media;

    public class ImagingModule : IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<IImageService, ImageService>(RegistrationType.Singleton);

            // Both startables get their constructor arguments from this locator, so
            // ImageUriProvider and the scale bar shared data service must stay registered in this
            // method.
            serviceLocator.RegisterStartable<Startable>();
            serviceLocator.RegisterStartable<StartableWithRegister>();

            // Singleton, so the subject Startable registers on this service reaches every consumer
            // that resolves the same interface.
            serviceLocator
                .RegisterType<ISharedDataService<ScaleBarModel, ScaleBarModel>,
                    SharedDataService<ScaleBarModel, ScaleBarModel>>(RegistrationType.Singleton);

            serviceLocator.RegisterType<IUserInteractionService, UserInteractionService>();

            // Each shared data service below is a singleton for the same reason: one instance per
            // key and value type pair is shared by every resolver.
            serviceLocator.RegisterType<ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>>,
                SharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>>>(RegistrationType.Singleton);

            serviceLocator.RegisterType<ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings>,
                SharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings>>
                (RegistrationType.Singleton);

            serviceLocator.RegisterType<ISharedDataService<IImageOperationsProvider, IImageOperationsProvider>, SharedDataService<IImageOperationsProvider, IImageOperationsProvider>>
                (RegistrationType.Singleton);

            serviceLocator
                .RegisterType<ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration>,
                    SharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration>>
                (RegistrationType.Singleton);

            serviceLocator.RegisterType<ISharedDataService<ImageModel, ImageModel>, SharedDataService<ImageModel, ImageModel>>
                (RegistrationType.Singleton);

            // Encoders are keyed by MIME type, so a lookup must pass the exact tag string used in
            // RegisterImageEncoders.
            RegisterImageEncoders(serviceLocator);

            serviceLocator.RegisterType<HistogramViewModel>();

            serviceLocator.RegisterType<ISharedDataService<ICurrentImage, ICurrentImage>, SharedDataService<ICurrentImage, ICurrentImage>>
                (RegistrationType.Singleton);

            serviceLocator.RegisterType<ImageUriProvider>();

            // The tag is the full type name of ImageDocumentFactoryParameters, so this factory is
            // found by the name of its parameters type.
            serviceLocator.RegisterType<IDocumentFactory, ImageDocumentFactory>(typeof(ImageDocumentFactoryParameters).FullName);

            // Both dockable view models are tagged with fixed strings and registered as transient,
            // so each resolution yields a new instance and lookups must use these exact tags.
            serviceLocator.RegisterType<DockableViewModelBase, ImageListViewModel>("BEB6E997-6E63-461B-A174-2F6467F15E83", RegistrationType.Transient);
            serviceLocator.RegisterType<DockableViewModelBase, MeasurementResultsViewModel>("1CB767B7-19D7-40D7-B9ED-121928A14262", RegistrationType.Transient);
        }

        /// <summary>
        /// Feeds the scale bar of the currently active image editor into the shared scale bar data
        /// service.
        /// </summary>
        class Startable : DelayedStartable
        {
            readonly IRibbonService ribbonService;
            readonly ISharedDataService<ScaleBarModel, ScaleBarModel>
                scaleBarSharedDataService;


            public Startable(IShellService shellService, IRibbonService ribbonService,
                ISharedDataService<ScaleBarModel, ScaleBarModel> scaleBarSharedDataService) :
                    base(shellService)
            {
                this.ribbonService = ribbonService;
                this.scaleBarSharedDataService = scaleBarSharedDataService;
            }


            /// <summary>
            /// Inserting at index 1 places the Show group second among the View tab's groups.
            /// </summary>
            protected override void Start()
            {
                ribbonService.GetRibbonTab(new Uri("ribbon:tabs/tabView")).Groups.Insert(1, TypeFactory.Default.CreateInstance<ShowGroupViewModel>());

                // The subject serves as the data source that consumers observe, and the helpers
                // below push new values into it as an observer.
                Subject<ScaleBarModel> scaleBarModelSubject = new Subject<ScaleBarModel>();

                // Registering before subscribing ensures the source is in place before the first
                // active-document value arrives.
                scaleBarSharedDataService.Register(scaleBarModelSubject);

                // Each emission of the active document observable, including null when no image
                // editor is active, is passed to the connect method.
                ShellService.GetActiveDocumentObservable(typeof(ImageEditorViewModel)).Subscribe(x =>
                {
                    ConnectActiveImageEditorWithScaleBarDataSource(x, scaleBarModelSubject);
                });
            }


            private static void ConnectActiveImageEditorWithScaleBarDataSource(DockableViewModelBase imageEditorViewModel,
                IObserver<ScaleBarModel> scaleBarModelSubject)
            {
                // A null active document is ignored and nothing is pushed.
                if (imageEditorViewModel == null)
                {
                    return;
                }

                // The observable is filtered by ImageEditorViewModel, and this cast depends on
                // that; any other type would throw InvalidCastException.
                var model = (ImageEditorViewModel) imageEditorViewModel;

                // Pushes the current image's scale bar at once, and the handler below repeats this
                // whenever the editor's Image property changes.
                AttachScaleBarModelUpdater(scaleBarModelSubject, model);

                model.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "Image")
                    {
                        AttachScaleBarModelUpdater(scaleBarModelSubject, model);
                    }
                };
            }


            /// <summary>
            /// Does nothing while the editor has no image, and otherwise wires both the current
            /// extra-info items and later replacements of that collection.
            /// </summary>
            private static void AttachScaleBarModelUpdater(IObserver<ScaleBarModel> scaleBarModelSubject, ImageEditorViewModel model)
            {
                if (model.Image == null)
                {
                    return;
                }

                AttachScaleBarModelUpdater(scaleBarModelSubject, model.Image.ExtraInfoItems);

                // The handler reads model.Image when the event fires, so it uses the image that is
                // current at that moment.
                model.Image.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "ExtraInfoItems")
                    {
                        AttachScaleBarModelUpdater(scaleBarModelSubject, model.Image.ExtraInfoItems);
                    }
                };
            }

            private static void AttachScaleBarModelUpdater(IObserver<ScaleBarModel> scaleBarModelSubject,
                System.Collections.Generic.IEnumerable<IImageExtraInfoUIElement> extraInfoLayers)
            {
                if (extraInfoLayers == null)
                {
                    return;
                }

                // SingleOrDefault yields null when there is no ScaleBarModel and throws
                // InvalidOperationException when there are two or more. For example, the items
                // [text label, scale bar] yield the scale bar.
                ScaleBarModel scaleBarModel = extraInfoLayers.OfType<ScaleBarModel>().SingleOrDefault();

                if (scaleBarModel == null)
                {
                    return;
                }

                // Only a found scale bar is pushed, so the data source keeps receiving values only
                // when an image actually has one.
                scaleBarModelSubject.OnNext(scaleBarModel);
            }


        }

        /// <summary>
        /// Registers the module's UI entry points: ribbon tabs, backstage items, view naming
        /// conventions, info providers, URI providers and open-file filter options.
        /// </summary>
        private class StartableWithRegister : IStartable
        {
            readonly IRibbonService ribbonService;
            readonly IViewLocator viewLocator;
            readonly IViewModelLocator viewModelLocator;
            readonly IInfoResolver infoResolver;
            readonly IUriResolver uriResolver;
            readonly IOpenFileDialogProvider openFileDialogProvider;
            readonly ImageUriProvider imageUriProvider;


            public StartableWithRegister(IRibbonService ribbonService,
                IViewLocator viewLocator, IViewModelLocator viewModelLocator,
                IInfoResolver infoResolver, IUriResolver uriResolver,
                IOpenFileDialogProvider openFileDialogProvider, ImageUriProvider imageUriProvider)
            {
                this.ribbonService = ribbonService;
                this.viewLocator = viewLocator;
                this.viewModelLocator = viewModelLocator;
                this.infoResolver = infoResolver;
                this.uriResolver = uriResolver;
                this.openFileDialogProvider = openFileDialogProvider;
                this.imageUriProvider = imageUriProvider;
            }


            void IStartable.Start()
            {
                // Catel fills the bracketed placeholders with the assembly and view or view model
                // name. This lets views and view models in the FileTypeOptions namespaces resolve
                // each other.
                viewLocator.NamingConventions.Add("[AS].Views.FileTypeOptions.[VM]View");
                viewModelLocator.NamingConventions.Add("[AS].ViewModels.FileTypeOptions.[VW]ViewModel");

                infoResolver.RegisterInfoProvider(typeof(ImageEditorViewModel),
                    typeof(ImageInfoProvider));

                // WithOrder values position the tabs relative to each other. Format at 2000 sorts
                // before Measurements at 3000, and backstage items run Save 3000, Save As 4000,
                // Print 5000, Export 6000.
                ribbonService.RegisterTab(FormatTabUri,
                    typeof(FormatRibbonTabViewModel), Visibility.Visible).WithOrder(2000);

                ribbonService.RegisterTab(new Uri("ribbon:tabs/tabMeasurements"),
                    typeof(MeasurementsRibbonTabViewModel), Visibility.Visible).WithOrder(3000);

                ribbonService.RegisterBackstageButton(new Uri("ribbon:backstage/Save"), typeof(SaveButtonViewModel))
                    .WithOrder(3000);

                ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/SaveAs"), typeof(SaveFileViewModel))
                    .WithOrder(4000);
                ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/Print"), typeof(PrintFileViewModel))
                    .WithOrder(5000);
                ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/Export"), typeof(ExportFileViewModel))
                    .WithOrder(6000);

                RegisterScaleBarRibbonGroup();
                RegisterUriProvider();
                RegisterFilterOptions();
            }

            private void RegisterFilterOptions()
            {
                // The All image files entry uses order 1000 so it sorts before the per-format
                // entries, which follow in steps of 10 from 1010 to 1060.
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("AllImageFiles"), ImageUriProvider.SupportedFileExtensions, 1000);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("BmpFiles"), new[] { "bmp", "dib", "rle" }, 1010);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("GifFiles"), new[] { "gif" }, 1020);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("JpegFiles"), new[] { "jpg", "jpeg", "jpe", "jfif" }, 1030);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("MvisxFiles"), new[] { "mvisx" }, 1040);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("PngFiles"), new[] { "png" }, 1050);
                openFileDialogProvider.RegisterFilterOption(GetOpenFileFilterResouceKey("TiffFiles"), new[] { "tif", "tiff" }, 1060);
            }


            private void RegisterScaleBarRibbonGroup()
            {
                // Both tabs start collapsed and belong to this contextual group. Crop at order
                // 5000 sorts before Scale Bar at 8000.
                Uri groupUri = new Uri("ribbon:groups/ImageToolsGroup");

                // The title is passed as a resource key, and the group is drawn with a green
                // background and a gold border.
                ribbonService.RegisterContextualGroup(groupUri, "ElveDex.Imaging.UI:ImageToolsRibbonGroup:Title")
                    .WithBackground(Brushes.Green).WithBorderBrush(Brushes.Gold);

                ribbonService.RegisterTab(ScaleBarTabUri, typeof(ScaleBarTabViewModel),
                    Visibility.Collapsed).WithContextGroup(groupUri).WithOrder(8000);

                ribbonService.RegisterTab(CropTabUri, typeof(CropRibbonTabViewModel),
                    Visibility.Collapsed).WithContextGroup(groupUri).WithOrder(5000);
            }


            /// <summary>
            /// One ImageUriProvider instance is registered for every supported scheme, every
            /// perceived type and all supported file extensions.
            /// </summary>
            private void RegisterUriProvider()
            {
                foreach (string scheme in ImageUriProvider.SupportedUriSchemes)
                {
                    uriResolver.RegisterUriProviderForScheme(imageUriProvider, scheme);
                }

                foreach (var perceivedType in ImageUriProvider.SupportedPerceivedTypes)
                {
                    uriResolver.RegisterUriProviderForPerceivedType(imageUriProvider, perceivedType);
                }

                uriResolver.RegisterUriProviderForFileExtensions(imageUriProvider, ImageUriProvider.SupportedFileExtensions.ToArray());
            }


            /// <summary>
            /// Builds a resource key of the form "{assembly}:OpenFile:{key}". For an assembly named
            /// ElveDex.Imaging.UI and key "PngFiles", the result is
            /// "ElveDex.Imaging.UI:OpenFile:PngFiles".
            /// </summary>
            private string GetOpenFileFilterResouceKey(string key)
            {
                string prefix = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

                return string.Format("{0}:OpenFile:{1}", prefix, key);
            }

        }


        /// <summary>
        /// Three MIME tags map to Mvisx encoders. The plain and type=standalone tags both use the
        /// default constructor, and type=linked passes the Linked package type. The bitmap formats
        /// map directly to their encoder types.
        /// </summary>
        static void RegisterImageEncoders(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType(typeof(IImageEncoder),
                (x) => { return new MvisxEncoder(); }, "application/x.mvisx");

            serviceLocator.RegisterType(typeof(IImageEncoder),
                (x) => { return new MvisxEncoder(); }, "application/x.mvisx; type=standalone");

            serviceLocator.RegisterType(typeof(IImageEncoder),
                (x) => { return new MvisxEncoder(FileFormats.OpenXml.Packaging.MvisxPackageType.Linked); },
                "application/x.mvisx; type=linked");

            serviceLocator.RegisterType(typeof(IImageEncoder), typeof(BmpEncoder), "image/bmp");
            serviceLocator.RegisterType(typeof(IImageEncoder), typeof(PngEncoder), "image/png");
            serviceLocator.RegisterType(typeof(IImageEncoder), typeof(JpegEncoder), "image/jpeg");
            serviceLocator.RegisterType(typeof(IImageEncoder), typeof(TiffEncoder), "image/tiff");
        }


        /// <summary>
        /// These tab URIs are shared by the ribbon registrations above, so any other code that
        /// looks up the tabs must use the same values.
        /// </summary>
        public static readonly Uri CropTabUri = new Uri("ribbon:tabs/cropTab");

        public static readonly Uri ScaleBarTabUri = new Uri("ribbon:tabs/scaleBarTab");

        public static readonly Uri FormatTabUri = new Uri("ribbon:tabs/tabFormat");


    }
}
