/*
 * Registers the video player's types with the service locator and, through the nested startable,
 * connects one shared VideoUriProvider to info, URI and open-file-dialog registration at start-up.
 * Register only records types. Start runs later, with its dependencies injected through the
 * constructor. It registers that same provider instance for each scheme, perceived type and
 * extension the provider declares, then adds a file-dialog filter built from those extensions.
 */
using Catel.IoC;
using ElveDex.Common.IoC;
using ElveDex.VideoPlayer.UI.Services;
using ElveDex.VideoPlayer.UI.ViewModels;

namespace ElveDex.VideoPlayer.UI
{
	using System.Linq;
	using System.Reflection;
	using ElveDex.Common.Services;
	using ElveDex.Common.Services.Shell;
	using ElveDex.Common.Services.UriResolution;
	using ElveDex.Common.ViewModels;
	using VideoPlayer.UI.ViewModels;

    /// <summary>
	/// A module than contributes services for videos that can be played by Windows Media Player.
	/// </summary>
	public class VideoPlayerModule : IModule
	{
		#region Methods

		/// <inheritdoc />
		public void Register(IServiceLocator serviceLocator)
		{
            serviceLocator.RegisterType<VideoInfoProvider>();
            serviceLocator.RegisterType<VideoUriProvider>();
            // The string passed is the full name of VideoDocumentFactoryParameters, the parameter
            // type VideoUriProvider produces, so renaming or moving that class changes this
            // registration key; one factory instance is shared as a singleton.
            global::ElveDex.Common.IoC.ServiceLocatorExtensions.RegisterType<IDocumentFactory, VideoDocumentFactory>(serviceLocator, typeof(VideoDocumentFactoryParameters).FullName, RegistrationType.Singleton, true);
            serviceLocator.RegisterStartable<Startable>();
            // Transient, so each resolution yields a new VideoListViewModel; the fixed identifier
            // string is the key it is registered under, and lookups only match while it stays
            // unchanged.
            global::ElveDex.Common.IoC.ServiceLocatorExtensions.RegisterType<DockableViewModelBase, VideoListViewModel>(serviceLocator, "2C7E5520-7BE8-4F9B-8CE7-6712A0C6579C", RegistrationType.Transient, true);
		}

        #endregion

        /// <summary>
        /// The module startable.
        /// </summary>
        public class Startable : IStartable
        {

            private readonly IInfoResolver infoResolver;
            private readonly IOpenFileDialogProvider openFileDialogProvider;
            private readonly IUriResolver uriResolver;
            /// <summary>
            /// Resolved from the container; Start registers this single instance for every scheme,
            /// perceived type and extension.
            /// </summary>
            private readonly VideoUriProvider videoUriProvider;

            /// <summary>
            /// Initializes a new instance of the <see cref="Startable"/> class.
            /// </summary>
            public Startable(IInfoResolver infoResolver, IUriResolver uriResolver, VideoUriProvider videoUriProvider, IOpenFileDialogProvider openFileDialogProvider)
            {
                this.infoResolver = infoResolver;
                this.uriResolver = uriResolver;
                this.videoUriProvider = videoUriProvider;
                this.openFileDialogProvider = openFileDialogProvider;
            }

            /// <inheritdoc />
            public void Start()
            {
                infoResolver.RegisterInfoProvider(typeof(VideoPlayerViewModel), typeof(VideoInfoProvider));

                //Initialize UriProvider.
                foreach (var supportedUriScheme in VideoUriProvider.SupportedUriSchemes)
                {                    
                    uriResolver.RegisterUriProviderForScheme(videoUriProvider, supportedUriScheme);
                }

                foreach (var supportedPerceivedType in VideoUriProvider.SupportedPerceivedTypes)
                {                    
                    uriResolver.RegisterUriProviderForPerceivedType(videoUriProvider, supportedPerceivedType);
                }

                // Extensions are passed together as one array instead of one call each, as the
                // schemes and perceived types get.
                uriResolver.RegisterUriProviderForFileExtensions(videoUriProvider, VideoUriProvider.SupportedFileExtensions.ToArray());

                RegisterFilterOptions();
            }
            private void RegisterFilterOptions()
            {
                this.openFileDialogProvider.RegisterFilterOption(this.GetOpenFileFilterResouceKey("VideoFiles"), VideoUriProvider.SupportedFileExtensions, 2000);
            }

            private string GetOpenFileFilterResouceKey(string key)
            {
                var assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                // For an assembly named Foo and the key VideoFiles this yields
                // "Foo:OpenFile:VideoFiles".
                return string.Format("{0}:OpenFile:{1}", assemblyName, key);
            }
        }
    }
}
