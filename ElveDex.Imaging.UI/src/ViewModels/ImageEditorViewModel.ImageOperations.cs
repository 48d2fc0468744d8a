using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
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
using ElveDex.Common.Exceptions;
using ElveDex.Common.Models;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.FileFormats;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Services;
using ElveDex.Imaging.UI.Converters;
using ElveDex.Imaging.UI.Interfaces;
using ElveDex.Reports;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// Image editor view model.
    /// </summary>
    public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService, ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration
    {
        #region Methods
        #region Image processing commands
        /// <summary>Фильтрует изображение указанным фильтром. В случае настраиваемого фильтра, 
        /// вызывает диалог настройки фильтра перед фильтрацией.</summary>
        /// <param name="showPreview">Determines whether show preview.</param>
        public async Task FilterImage(IGraphicFilterFactory filterFactory, IGraphicContext graphicContext, bool showPreview = false)
        {
            IGraphicParameters parameters;

            if (filterFactory.IsParameterized)
                parameters = await EditFilterParameters(filterFactory, graphicContext, showPreview);
            else
                parameters = null;

            // A parameterized filter returns null parameters only when its dialog was cancelled.
            // In that case nothing is applied and no undo step is recorded.
            if (parameters == null &&
                filterFactory.IsParameterized)
            {
                // Parameterized filter was cancelled
                await TaskEx.Run(() => { });
            }
            else
            {
                // Applying through the undo manager makes the filter undoable. Non-parameterized
                // filters receive null parameters.
                await new ApplyFilterAction(graphicContext, UndoManager, filterFactory, parameters).ApplyAsync();

                // Invalidate image for update filtered image.
                if (bitmapObservable != null)
                {
                    // Setting the same reference again would not raise a change, so clear it first
                    // to force bindings to reload the filtered pixels.
                    var frame = Image.Bitmap;
                    Image.Bitmap = null;
                    Image.Bitmap = frame;
                    bitmapObservable.OnNext(Image.Bitmap);
                }
            }
        }

        private async Task<IGraphicParameters> EditFilterParameters(IGraphicFilterFactory filterFactory, IGraphicContext graphicContext, bool showPreview)
        {
            var parametersEditor = filterFactory.CreateParametersEditor(graphicContext);

            IViewModel parametersEditorViewModel;

            // The preview editor also takes the graphic context so it can render the filter on the
            // current image.
            if (!showPreview)
                parametersEditorViewModel = new GraphicParametersEditorViewModel(parametersEditor, filterFactory.DisplayName);
            else
                parametersEditorViewModel = new FilterParametersEditorWithPreviewViewModel(parametersEditor, graphicContext, filterFactory);

            var dialogResult = await uiVisualizerService.ShowDialogAsync(parametersEditorViewModel);

            // A null dialog result is treated as a cancel, the same as false.
            if (dialogResult != null && dialogResult.Value)
            {
                // Parameters are created only after the user confirms, so they reflect the
                // editor's final settings.
                var parameters = parametersEditor.InstantiateCurrentParameters();
                return parameters;
            }

            return null;
        }
        #endregion

        #region Save
        /// <summary>
        /// Сохраняет изображение. Новое изображение сохраняется через диалог "Сохранить как".
        /// </summary>
        public async Task Save()
        {
            if (Image.IsNew)
            {
                SaveAs();
                // Save As only opens the backstage. The document counts as saved once the file is
                // written and reloaded; a cancelled or failed Save As leaves the changes pending.
                return;
            }
            else
            {
                var metadata = new Dictionary<string, object>();
                // The file is written with the next revision number. For example, revision 3 is
                // saved as 4. The in-memory revision only increases after the write completes, so
                // a failed write leaves it unchanged.
                metadata.Add("Revision", Image.Revision + 1);

                Image.LastModifiedBy = await UserHelper.GetUserDisplayNameAsync();
                Image.LastModified = DateTime.Now;

                await imageService.WriteImageAsync(Image, path, null, metadata);

                Image.IsNew = false;
                Image.Revision += 1;

                shellService.CloseBackstage(this);
                RaisePropertyChanged(() => Image);
            }

            // Marks the current state as saved after the normal save path.
            SavedModificationId = CurrentModificationId;
            HasChanges = false;
        }
        #endregion

        #region Calibration
        private async void CalibrationPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            var newValue = (CalibrationModel) e.NewValue;
            var oldValue = (CalibrationModel) e.OldValue;

            if (newValue != null)
            {
                // This change came from undo or redo, so only consume the flag and do not record
                // it again.
                if(calibrationIgnoreUndo)
                {
                    calibrationIgnoreUndo = false;
                }
                else
                {
                    await undoManager.ExecuteAsync("Calibration",
                                                   ctx =>
                                                       {
                                                           // Set the flag before assigning so the property
                                                           // change raised by this redo does not record a
                                                           // second undo step. The next change notification
                                                           // clears it. On the first run Calibration already
                                                           // holds newValue and no change is raised, so the
                                                           // flag stays down for the next user change.
                                                           calibrationIgnoreUndo = !Equals(Calibration, newValue);
                                                           Calibration = newValue;
                                                           return ctx;
                                                       },
                                                   ctx =>
                                                       {
                                                           // Same for undo: restoring the old calibration must
                                                           // not be recorded as a new change.
                                                           calibrationIgnoreUndo = true;
                                                           Calibration = oldValue;
                                                       });
                }
                // Runs both for user changes and for undo or redo. A null new calibration skips
                // this update.
                ProcessCalibrationUpdate(newValue);
            }
            else
            {
                calibrationIgnoreUndo = false;
            }
        }
        #endregion
        #region Modification
        #region Flip
        /// <summary>
        /// Флипнуть изображение и измерения по вертикали с поддержкой undo.
        /// </summary>
        public async Task FlipVertical()
        {
            // Do and undo both call the same flip, because flipping twice returns the image and
            // measurements to their original state.
            await undoManager.ExecuteAsync("FlipVertical", async ctx =>
            {
                await FlipImageVerticalAsync();

                return ctx;
            }, ctx => FlipImageVerticalAsync());
        }

        private async Task FlipImageVerticalAsync()
        {
            // Modify Image 
            if (Image.ImageLayer != null)
            {
                var height = Image.ImageLayer.PixelHeight;

                var flippedBitmap = new TransformedBitmap(
                    (BitmapSource)Image.ImageLayer.Clone(),
                    new ScaleTransform { ScaleY = -1 });

                // Wrap the transformed result in a WriteableBitmap so the layer stays a writable
                // bitmap after flipping.
                Image.ImageLayer = new WriteableBitmap(flippedBitmap);

                // Modify Measurements 
                var matrix = new Matrix(1, 0, 0, -1, 0, height);
                foreach (var graphicObject in Image.Measurements)
                {
                    graphicObject.Transform(matrix);
                }
            }
        }


        /// <summary>
        /// Флипнуть изображение и измерения по горизонтали с поддержкой undo.
        /// </summary>
        public async Task FlipHorizontal()
        {
            await undoManager.ExecuteAsync("FlipHorizontal", async ctx =>
            {
                await FlipImageHorizontalAsync();

                return ctx;
            }, ctx => FlipImageHorizontalAsync());
        }

        private async Task FlipImageHorizontalAsync()
        {
            // Modify Image 
            if (Image.ImageLayer != null)
            {
                var width = Image.ImageLayer.PixelWidth;

                var flippedBitmap = new TransformedBitmap(
                    (BitmapSource)Image.ImageLayer.Clone(),
                    new ScaleTransform { ScaleX = -1 });

                Image.ImageLayer = new WriteableBitmap(flippedBitmap);

                // Modify Measurements 
                var matrix = new Matrix(-1, 0, 0, 1, width, 0);
                foreach (var graphicObject in Image.Measurements)
                {
                    graphicObject.Transform(matrix);
                }
            }
        }
        #endregion Flip modification commands.
        #endregion
        #endregion
    }
}
