/*
 * Composes the editor's enabled layers into one bitmap, keeps the measurement selection in step
 * with each item's selection state, and runs the editor's activation and closing steps. Each
 * measurement added to the image's collection gets a property-change handler that copies its
 * selection state into SelectedMeasurements. Every change to that selection recomputes the font,
 * font size and stroke width the selected items share. Activation publishes the editor's commands
 * and the view model itself to shared services, and deactivation clears most of them again.
 * Closing detaches the collection and undo handlers and disposes the undo and tool managers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Behaviors;
using ElveDex.Common.Commands;
using ElveDex.Common.Constants;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Services;
using ElveDex.Imaging.Tools;
using ElveDex.Imaging.UI.Interfaces;
using ElveDex.Imaging.UI.Services;
using ElveDex.Reports;
using Catel.Windows.Controls;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// ImageEditorViewModel view model.
    /// </summary>
    public partial class ImageEditorViewModel:DockableViewModelBase, IImageEditorRenderOptions,ICustomPrintSettings, IPrintableService, IHasChanges,
        IMeasurementApperanceSettings, ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration, IContentRenderer<IImageEditorRenderOptions>
    {
        #region Implementation of IImageEditorRenderOptions

        /// <summary>
        /// Each renderer entry is used as a triple: Item1 tells whether that layer is enabled for
        /// the given options, Item2 gives the layer's bounds, and Item3 produces its bitmap. At
        /// least one layer must be enabled, because the unseeded Aggregate below throws on an empty
        /// sequence.
        /// </summary>
        public BitmapSource RenderContent(IImageEditorRenderOptions options)
        {
            // Grows one accumulated bounds value to cover every enabled layer. Union is relied on
            // to change target in place, since its return value is not used. A layer that already
            // lies inside the accumulated bounds is skipped. For example, bounds (0,0,100,80) and
            // (90,10,40,40) combine to (0,0,130,80).
            var combinedBounds = renderers.Where(x=>x.Item1(options)).Select(x => x.Item2()).Aggregate((target, additional) =>
            {
                if (target.Contains(additional))
                {
                    return target;
                }
                target.Union(additional);
                return target;
            });
            // DPI is always taken from the first renderer's bitmap, even when the options disable
            // that layer.
            var baseImage = new WriteableBitmap(renderers[0].Item3(options));
            // Blank Pbgra32 canvas the size of the combined bounds. Width and height are cast to
            // int, so fractional sizes are truncated, for example 130.7 becomes 130.
            Tuple<WriteableBitmap, Point> result = new Tuple<WriteableBitmap, Point>(new WriteableBitmap((int)combinedBounds.Width, (int)combinedBounds.Height, baseImage.DpiX, baseImage.DpiY, PixelFormats.Pbgra32, null), new Point(0, 0));

            // Each enabled layer is placed relative to the combined origin. In the example above,
            // the second layer lands at offset (90,10).
            return renderers.Where(x => x.Item1(options)).Select(x =>
            {
                var bounds = x.Item2();
                return new Tuple<WriteableBitmap, Point>(new WriteableBitmap(x.Item3(options)), new Point(bounds.X - combinedBounds.X, bounds.Y - combinedBounds.Y));
            }).Aggregate(result, (target, additional) =>
            {
                // Layers are merged onto the shared canvas in renderer-list order. The returned
                // tuple keeps the same bitmap, and its point is not used by later steps.
                WriteableBitmapExtension.Merge(target.Item1, additional.Item1, additional.Item2);
                return new Tuple<WriteableBitmap, Point>(target.Item1, new Point(0, 0));
            }).Item1;
        }
        #endregion

        /// <summary>
        /// Custom print options
        /// Not implemented for current version
        /// </summary>
        public void EditCustomPrintSettings()
        {
        }

        /// <summary>
        /// Called to confirm the save and close operation on this view model. By default this method
        /// returns <see cref="MessageResult.None" />.
        /// </summary>
        /// <returns>
        /// The resulting message result.
        /// </returns>
        /// <remarks>
        /// If this method returns <see cref="MessageResult.Yes" />, the view model will be saved.
        /// </remarks>
        public override Task<MessageResult> ConfirmSaveAndCloseViewModel()
        {
            // The confirmation dialog appears only when there are unsaved changes, and it names
            // the current image path. Otherwise the base behaviour decides.
            if (HasChanges)
            {
                return userInteractionService.ShowConfirmSaveDialogAsync(new[] { ImagePath });
            }
            return base.ConfirmSaveAndCloseViewModel();
        }

        public WriteableBitmap GetImage()
        {
            // No image is loaded, so the caller gets null instead of a layer.
            if (Image == null)
            {
                return null;
            }
            return Image.ImageLayer;
        }

        /// <summary>
        /// Handles the CollectionChanged event of the SelectedMeasurements control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void SelectedMeasurementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            // This is a direct cast, so a sender of another type throws. A null sender is handled
            // like an empty selection.
            var collection = (System.Collections.ObjectModel.ObservableCollection<GraphicPrimitiveModelBase>) sender;
            if (collection == null || collection.Count == 0)
            {
                // With nothing selected, all three shared appearance values become null.
                DefaultOrSelectedFont = null;
                DefaultOrSelectedFontSize = null;
                DefaultOrSelectedStrokeWidth = null;
                return;
            }
            var font = collection.First().FontFamily;
           
                // The font is shown only when every selected item uses the same font family.
                // Otherwise null stands for a mixed selection.
                this.DefaultOrSelectedFont = collection.Any(item => !Equals(item.FontFamily, font)) ? null : font;
           
         
            var size = collection.First().FontSize;
  
                    // Sizes that differ by at most 0.01 count as equal. For example, 12 and 12.005
                    // give 12, while 12 and 12.5 give null.
                    this.DefaultOrSelectedFontSize = collection.Any(item => Math.Abs(item.FontSize - size) > 0.01) ? null : (double?)size;
               
            
        
            var strokeWidth = collection.First().StrokeWidth;
       
                    // Stroke widths use the same 0.01 tolerance as font size.
                    this.DefaultOrSelectedStrokeWidth = collection.Any(item => Math.Abs(item.StrokeWidth - strokeWidth) > 0.01) ? null : (double?)strokeWidth;     
        }

        private void MeasurementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // Removed measurements stop reporting selection changes, so they cannot re-enter
                // the selection later.
                UnsubcribeOnPropertyChanged(e.OldItems);
                foreach (var item in e.OldItems)
                {
                    // A measurement that leaves the image is also dropped from the selection,
                    // which keeps SelectedMeasurements a subset of the image's measurements.
                    if (SelectedMeasurements.Contains<object>(item))
                    {
                        SelectedMeasurements.Remove((GraphicPrimitiveModelBase)item);
                    }
                }
            }
            if (e.NewItems != null)
            {
                // Added measurements start reporting selection changes through
                // OnSelectablePropertyChanged.
                SubcribeOnPropertyChanged(e.NewItems);
            }
        }

        private void SubcribeOnPropertyChanged(System.Collections.IList newItems)
        {
            // Only items that are both ITwoStatesSelectable and INotifyPropertyChanged are hooked
            // up. Other items never enter the selection this way.
            newItems.OfType<ITwoStatesSelectable>().OfType<INotifyPropertyChanged>().ForEach(x => x.PropertyChanged += OnSelectablePropertyChanged);
        }
        /// <summary>
        /// Runs on any property change of a hooked measurement and re-derives that item's
        /// membership in SelectedMeasurements. Each add or remove raises
        /// SelectedMeasurementsCollectionChanged, which refreshes the shared appearance values.
        /// </summary>
        private void OnSelectablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var selectable = (ITwoStatesSelectable)sender;
            // Either a primary or a secondary selection counts as selected.
            if (selectable.IsPrimarySelection || selectable.IsSecondarySelection)
            {
                // This guard keeps an item from appearing twice when several of its properties
                // change while it stays selected.
                if (SelectedMeasurements.Contains<object>(sender))
                {
                    return;
                }
                SelectedMeasurements.Add((GraphicPrimitiveModelBase)sender);
            }
            else
            {
                if (SelectedMeasurements.Contains<object>(sender))
                {
                    SelectedMeasurements.Remove((GraphicPrimitiveModelBase)sender);
                }
            }
        }
        private void UnsubcribeOnPropertyChanged(System.Collections.IEnumerable items)
        {
            // Uses the same type filter as the subscribe step, so every handler that was attached
            // is removed.
            items.OfType<ITwoStatesSelectable>().OfType<INotifyPropertyChanged>().ForEach(x => x.PropertyChanged -= OnSelectablePropertyChanged);
        }


        protected override Task CloseAsync()
        {
            // The undo handlers are detached before the undo manager is disposed, so the manager
            // no longer calls back into this view model.
            undoManager.BeforeUndo -= undoManager_BeforeUndo;
            undoManager.BeforeRedo -= undoManager_BeforeRedo;
            undoManager.ActionPerformed -= UndoManager_ActionPerformed;

            undoManager.Dispose();
            // Releases the image before the tool manager is disposed.
            Image = null;

            ToolManager.Dispose();

            return base.CloseAsync();
        }

        /// <summary>
        /// Method to invoke when the view model has been activated. To find out which way the back navigation is used, take
        /// a look at <see cref="P:Catel.MVVM.IViewModel.ActivationMode" />.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();

            // While the editor is active, shared command slots route to this editor's commands, so
            // shared UI acts on the active image.
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FullScreenCommand, FullScreenCommand);
            sharedCommandService.RegisterCommand(CommandKeys.FormatPainterCommand, FormatPainterCommand);
            sharedCommandService.RegisterCommand(CommandKeys.SaveCommand, SaveImageModelCommand);
            sharedCommandService.RegisterCommand(CommandKeys.UndoCommand, UndoCommand);
            sharedCommandService.RegisterCommand(CommandKeys.RedoCommand, RedoCommand);
            sharedCommandService.RegisterCommand(CommandKeys.DeleteImageFileCommand, DeleteImageFileCommand);
            sharedCommandService.RegisterCommand(CommandKeys.DeleteMeasurementsCommand, DeleteMeasurementsCommand);
            sharedCommandService.RegisterCommand(CommandKeys.HideMeasurementsCommand, HideMeasurementsCommand);
            sharedCommandService.RegisterCommand(CommandKeys.CutCommand, CutCommand);
            sharedCommandService.RegisterCommand(CommandKeys.CopyCommand, CopyCommand);
            sharedCommandService.RegisterCommand(CommandKeys.PasteCommand, PasteCommand);                       

            // Publishes the tool manager, this view model through its service-facing interfaces,
            // the scale bar found in the image, the image model and the calibration to the shared
            // data services.
            imageEditorToolBoxService.SetData(ToolManager);
            measurementApparanceSettings.SetData(this);
            currentImageDataService.SetData(this);
            imageOperationsProviderService.SetData(this);
            imageEditorAccessoriesConfigurationService.SetData(this);
            var scaleBarModel = FindScaleBar();
            sharedScaleBarService.SetData(scaleBarModel);
            imageModelDataService.SetData(Image);
            sharedCalibrationService.SetData(Calibration);
        }

        protected override void OnDeactivated()
        {
            // Clears each command slot filled in OnActivated so shared UI no longer targets this
            // editor.
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.FullScreenCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.FormatPainterCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.SaveCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.UndoCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.RedoCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.DeleteImageFileCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.DeleteMeasurementsCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.HideMeasurementsCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.CutCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.CopyCommand, null);
            sharedCommandService.RegisterCommand(CommandKeys.PasteCommand, null);
            // Clears the shared data set on activation. The scale bar and calibration services are
            // not reset here, so they keep this editor's values until another editor sets them.
            imageEditorToolBoxService.SetData(null);
            measurementApparanceSettings.SetData(null);
            currentImageDataService.SetData(null);
            imageOperationsProviderService.SetData(null);
            imageEditorAccessoriesConfigurationService.SetData(null);
            imageModelDataService.SetData(null);
            base.OnDeactivated();
        }

        protected override Task OnClosingAsync()
        {
            // Both null checks allow closing when no image or measurement collection was ever
            // assigned.
            if (Image != null && Image.Measurements != null)
            {
                Image.Measurements.CollectionChanged -= MeasurementsCollectionChanged;
            }

            if (SelectedMeasurements != null)
            {
                // Detaches the selection handler so that later changes to SelectedMeasurements no
                // longer update the appearance values.
                SelectedMeasurements.CollectionChanged -= SelectedMeasurementsCollectionChanged;
            }
            return base.OnClosingAsync();
        }

        /// <summary>
        /// Saves the view model by invoking the save logic. This method can be overridden in inherited classes
        /// to create custom save logic instead of using one of the completely automatic save logics.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the save operation succeeded, otherwise <c>false</c>.
        /// </returns>  
        protected override async Task<bool> SaveAsync()
        {
            // Any exception from Save is shown to the user and turned into false, so the save flow
            // reports failure instead of propagating the error.
            try
            {
                await Save();
            }
            catch (Exception ex)
            {
                await messageService.ShowErrorAsync(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// These static callbacks receive the view model as sender and forward the property change
        /// to matching instance methods.
        /// </summary>
        private static void OnFormatPainterCommandPropertyChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {

            ((ImageEditorViewModel)sender)
                .OnFormatPainterCommandPropertyChanged(e);
        }
        private static void OnZoomInCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnZoomInCommandChanged(e);
        }
        private static void OnZoomOutCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnZoomOutCommandChanged(e);
        }
        private static void OnOriginalSizeCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnOriginalSizeCommandChanged(e);
        }
        private static void OnFitToViewCommandChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnFitToViewCommandChanged(e);
        }
        /// <summary>
        /// The event arguments are not needed, because the handler only reacts to the scale bar's
        /// visibility having changed.
        /// </summary>
        private static void OnIsScaleBarVisibleChangedEventHandler(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            var self = (ImageEditorViewModel)sender;
            self.OnIsScaleBarVisibleChanged();
        }
        private static void OnHasChangesChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnHasChangesChanged(e);
        }

        private static void OnCurrentModificationIdChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnCurrentModificationIdChanged(e);
        }

        private static void OnSavedModificationIdChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((ImageEditorViewModel)sender).OnSavedModificationIdChanged(e);
        }

        private void OnFormatPainterCommandPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            // Registers the current FormatPainterCommand again whenever the property's value
            // changes, so the shared command slot does not keep an earlier command object.
            sharedCommandService.RegisterCommand(CommandKeys.FormatPainterCommand, FormatPainterCommand);
        }
    }
}
