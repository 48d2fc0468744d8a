/*
 * Shows the available cameras as a dockable list and keeps its selection in step with the camera
 * manager's current camera in both directions. The constructor mirrors the aggregator's
 * AvailableCameras into a collection of WrapperCamera items, each carrying a videopreview URI
 * built from the camera's serial number. Collection changes pop up a short-lived connected or
 * disconnected notice. Choosing an item sets the manager's current camera, and a change in the
 * manager selects the matching item; equality checks stop the two handlers from feeding each
 * other. Closing the panel disposes it, which unhooks both events and disposes every listed
 * camera.
 */
namespace ElveDex.Camera.UI.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Messaging;
    using Catel.MVVM;
    using Catel.Services;

    using ElveDex.Camera.Control;
    using ElveDex.Camera.Interfaces;
    using ElveDex.Camera.Services;
    using ElveDex.Camera.UI.Services;
    using ElveDex.Camera.UI.Views;
    using ElveDex.Common;
    using ElveDex.Common.Services.UriResolution;
    using ElveDex.Common.ViewModels;

    public class CameraListViewModel : DockableViewModelBase, IDisposable
    {
        /// <summary>
        /// Serves both as the docking ContentId and as the tag CameraModule registers this panel
        /// under.
        /// </summary>
        public const string ModelId = "60BD0644-3B7E-4031-ACD0-188AF342C1A4";

        /// <summary>
        /// Catel property whose change callback pushes the new selection to the camera manager.
        /// </summary>
        public static readonly PropertyData WrapSelectedCameraProperty =
            RegisterProperty("WrapSelectedCamera", typeof(WrapperCamera), null,
                WrapSelectedCameraChanged);

        private readonly ICameraManager cameraManager;

        private bool disposed;

        private readonly ICameraAggregatorService loader;

        public CameraListViewModel(ICameraAggregatorService loader, ILanguageService languageService,
            ICameraManager cameraManager, ICameraControlService cameraControlService, IUriResolver uriResolver)
            : base(languageService)
        {
            this.loader = loader;
            this.cameraManager = cameraManager;
            CameraControlService = cameraControlService;

            ContentId = ModelId;

            MessageMediatorHelper.SubscribeRecipient(this, DependencyResolver.Resolve<IMessageMediator>());

            RefreshCommand = new Command(RefreshCommandExecute);

            // Fetched once and captured by the wrapping lambda below, so every wrapper, including
            // ones created later as cameras appear, uses this same provider.
            IUriProvider videoPreviewUriProvider = uriResolver.GetUriProviderByScheme("videopreview");

            Cameras = new SynchronizedObservableCollection<ICamera, WrapperCamera,
                ReadOnlyObservableCollection<ICamera>>(loader.AvailableCameras, x =>
                    new WrapperCamera(x,
                    videoPreviewUriProvider.GenerateUri(x.SerialNumber).ToString()));

            ((INotifyCollectionChanged)Cameras).CollectionChanged += OnCamerasCollectionChanged;

            cameraManager.CurrentCameraChanged += OnCurrentCameraChanged;
        }

        ~CameraListViewModel()
        {
            // The finalizer passes false, so only the disposed flag is set; event handlers and
            // cameras are touched only on an explicit Dispose.
            Dispose(false);
        }

        public ICameraControlService CameraControlService { get; private set; }

        public ReadOnlyObservableCollection<WrapperCamera> Cameras { get; }

        public ICamera SelectedCamera => WrapSelectedCamera?.Model;

        public WrapperCamera WrapSelectedCamera
        {
            get { return GetValue<WrapperCamera>(WrapSelectedCameraProperty); }
            set { SetValue(WrapSelectedCameraProperty, value); }
        }

        public Command RefreshCommand { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal is tied to closing the panel; a later Dispose call returns early on the
        /// disposed flag.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            Dispose();
            return base.OnClosedAsync(result);
        }

        protected void Dispose(bool disposing)
        {
            // Makes Dispose idempotent, so closing the panel and also calling Dispose directly
            // does the cleanup once.
            if (disposed)
                return;

            if (disposing)
            {
                ((INotifyCollectionChanged)Cameras).CollectionChanged -= OnCamerasCollectionChanged;
                cameraManager.CurrentCameraChanged -= OnCurrentCameraChanged;

                // Disposes the underlying ICamera models, which the aggregator's collection still
                // references, not just the wrappers.
                foreach (ICamera camera in Cameras.Select(x => x.Model))
                    camera.Dispose();
            }

            disposed = true;
        }

        private static void WrapSelectedCameraChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            // Catel calls this static callback with the view model as sender, so the cast recovers
            // the instance.
            var model = (CameraListViewModel)sender;
            model.WrapSelectedCameraChanged();
        }

        private static void ShowChangedCameraStatusMessage(WrapperCamera camera, bool isConnected)
        {
            // Resolved per call from the global locator because this helper is static and has no
            // injected services.
            IDispatcherService dispatcherService = ServiceLocator.Default.ResolveType<IDispatcherService>();

            // Queued with BeginInvoke so the window and timer are created through the dispatcher
            // service without the caller waiting for them.
            dispatcherService.BeginInvoke(() =>
            {
                var message = new MessageWindow();
                var closeWindowTimer = new DispatcherTimer();

                // ReSharper disable once RedundantLambdaParameterType
                closeWindowTimer.Tick += (object sender, EventArgs args) =>
                {
                    message.Close();
                    closeWindowTimer.Stop();
                };

                // The interval is three seconds; the first tick closes the window and stops the
                // timer, so each notice has its own timer that fires once.
                closeWindowTimer.Interval = new TimeSpan(0, 0, 3);

                // Example: a removed camera named Cam1 yields "The camera Cam1 is disconnected."
                string messageText = $"The camera {camera.CameraName}"
                                     + (isConnected ? " is connected." : " is disconnected.");

                message.DataContext = messageText;

                closeWindowTimer.Start();
                message.Show();
            });
        }

        private void WrapSelectedCameraChanged()
        {
            // A null selection leaves the manager's current camera unchanged, so clearing the list
            // selection never clears the current camera.
            if (SelectedCamera != null)
                cameraManager.CurrentCamera = SelectedCamera;
        }

        private void OnCamerasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Missing OldItems or NewItems become empty arrays; a Reset event carries neither, so
            // it shows no notice.
            WrapperCamera[] oldCameras = !e.OldItems
                .IsNull()
                    ? e.OldItems.OfType<WrapperCamera>().ToArray()
                    : Enumerable.Empty<WrapperCamera>().ToArray();
            WrapperCamera[] newCameras = !e.NewItems.IsNull()
                ? e.NewItems.OfType<WrapperCamera>().ToArray()
                : Enumerable.Empty<WrapperCamera>().ToArray();

            // Items on both sides, as when a replace keeps the same wrapper, are not reported.
            // Example: an Add with NewItems [A] gives old [] and new [A], so only A's connected
            // notice appears.
            oldCameras.Except(newCameras).ForEach(x => ShowChangedCameraStatusMessage(x, false));
            newCameras.Except(oldCameras).ForEach(x => ShowChangedCameraStatusMessage(x, true));
        }

        private void RefreshCommandExecute()
        {
            loader.Refresh();
            // Raising a change for Cameras makes bindings re-read the collection after the
            // aggregator refreshes.
            RaisePropertyChanged(nameof(Cameras));
        }

        private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            ICamera camera = cameraManager.CurrentCamera;
            if (camera == null)
                return;

            // Returning here avoids setting WrapSelectedCamera, whose callback would write the
            // same camera back to the manager.
            if (Equals(SelectedCamera, camera))
                return;

            // SingleOrDefault throws if more than one wrapper holds this camera; no match leaves
            // the selection as it is.
            WrapperCamera cameraToSelect = Cameras.SingleOrDefault(x =>
                // ReSharper disable once PossibleUnintendedReferenceComparison
                x.Model.Equals(camera));
            if (cameraToSelect != null)
                WrapSelectedCamera = cameraToSelect;

        }
    }
}
