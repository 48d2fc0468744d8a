/*
 * Keeps the active measurement-results document showing the measurements and undo manager of the
 * active image editor's image. The constructor reads the currently active document of each type
 * and subscribes to observables that report when either active document changes. Each such change,
 * and each "Image" property change on a hooked editor, ends in UpdateMeasurements, which pushes
 * the current state into the results view model. At most one editor's PropertyChanged is hooked at
 * a time, since the old one is unhooked before the new one is stored. Dispose releases that hook
 * and both observable subscriptions.
 */
using System;
using System.ComponentModel;
using ElveDex.Common.Services.Shell;
using ElveDex.Imaging.UI.ViewModels;
using Catel.Data;

namespace ElveDex.Connectors
{
    public class MeasurementsViewsConnector : IDisposable
    {
        private readonly IDisposable imageEditorSubscription;
        private ImageEditorViewModel imageEditorViewModel;
        private readonly IDisposable measurementResultsSubscription;
        private MeasurementResultsViewModel measurementResultsViewModel;

        public MeasurementsViewsConnector(IShellService shellService)
        {
            imageEditorViewModel = shellService.GetActiveDocument<ImageEditorViewModel>();
            imageEditorSubscription = shellService
                .GetActiveDocumentObservable(typeof (ImageEditorViewModel))
                .Subscribe(ImageEditorChanged);

            measurementResultsViewModel = shellService.GetActiveDocument<MeasurementResultsViewModel>();
            measurementResultsSubscription = shellService
                .GetActiveDocumentObservable(typeof(MeasurementResultsViewModel))
                .Subscribe(MeasurementsResultChanged);
        }

        public void ImageEditorChanged(ElveDex.Common.ViewModels.DockableViewModelBase viewModel)
        {
            // Unhook the outgoing editor first so its later Image changes stop updating the
            // results view; otherwise a replaced editor would keep overwriting the results.
            TryUnsubscribeImageEditorPropertyChanged(imageEditorViewModel);

            // A null value passes the cast and means no editor is active; a non-null document of
            // another type would throw InvalidCastException.
            imageEditorViewModel = (ImageEditorViewModel)viewModel;

            TrySubscribeImageEditorPropertyChanged(imageEditorViewModel);

            UpdateMeasurements();
        }


        public void MeasurementsResultChanged(ElveDex.Common.ViewModels.DockableViewModelBase viewModel)
        {
            // The results view model is only written to, never listened to, so no event hook needs
            // moving here.
            measurementResultsViewModel = (MeasurementResultsViewModel)viewModel;
            UpdateMeasurements();
        }

        private void ImageEditorViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only replacement of the whole Image triggers a refresh; changes inside the current
            // image's measurements are not watched here.
            if (propertyChangedEventArgs.PropertyName == "Image")
                UpdateMeasurements();
        }

        /// <summary>
        /// Three cases: no results view does nothing, no editor or no image clears both properties,
        /// otherwise both are copied; Measurements and UndoManager are always set or cleared
        /// together.
        /// </summary>
        private void UpdateMeasurements()
        {
            if (measurementResultsViewModel == null)
                return;

            if (imageEditorViewModel == null)
            {
                measurementResultsViewModel.Measurements = null;
                measurementResultsViewModel.UndoManager = null;
                return;
            }

            var image = imageEditorViewModel.Image;
            if (image == null)
            {
                measurementResultsViewModel.Measurements = null;
                measurementResultsViewModel.UndoManager = null;
            }
            else
            {
                measurementResultsViewModel.Measurements = image.Measurements;
                measurementResultsViewModel.UndoManager = imageEditorViewModel.UndoManager;
            }
        }

        private void TrySubscribeImageEditorPropertyChanged(ImageEditorViewModel viewModel)
        {
            if (viewModel != null)
                viewModel.PropertyChanged += ImageEditorViewModelOnPropertyChanged;
        }
        private void TryUnsubscribeImageEditorPropertyChanged(ImageEditorViewModel viewModel)
        {
            if (viewModel != null)
                viewModel.PropertyChanged -= ImageEditorViewModelOnPropertyChanged;
        }

        public void Dispose()
        {
            TryUnsubscribeImageEditorPropertyChanged(imageEditorViewModel);
            // Both subscriptions are null-checked before disposal.
            if (imageEditorSubscription != null)
                imageEditorSubscription.Dispose();
            if (measurementResultsSubscription != null)
                measurementResultsSubscription.Dispose();
        }
    }
}
