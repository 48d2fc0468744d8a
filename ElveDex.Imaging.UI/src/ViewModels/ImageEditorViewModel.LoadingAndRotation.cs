/*
 * Opens the image at the stored path when the editor initializes and replaces it when a reload
 * message for the document arrives. It also deletes the file after the user confirms, and turns
 * the image a quarter or half turn through the undo manager. A load error is shown as a localized
 * message, and the document is closed if the first load fails. Each rotation changes the bitmap
 * and moves every measurement with the same turn, so overlays stay on the pixels they mark.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.Messaging;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Messages;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.Wrappers;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Services;
using ElveDex.Imaging.UI.Interfaces;
using Nito.AsyncEx;

using Point = System.Windows.Point;


namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// ImageEditorViewModel view model.
    /// </summary>
    public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService, IImageEditorRenderOptions, ICurrentImage, ICustomPrintSettings, IImageOperationsProvider, IMeasurementApperanceSettings, IImageEditorAccessoriesConfiguration
    {
        #region Methods

        /// <summary>
        /// Called when view model initializing.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // A missing file closes the document, but execution still goes on to the subscriptions
            // below, so they must tolerate a null Image.
            if (!File.Exists(path))
            {
                await ShowErrorAndClose("FileNotFoundExceptionMessage");
            }
            else
            {
                // Only NotSupportedException is turned into a message; the key is shown after the
                // try block, and any other exception leaves this method.
                string exceptionKey = null;
                try
                {
                    await LoadImageAsync();
                }
                catch (NotSupportedException)
                {
                    exceptionKey = "ImageFormatNotSupportedExceptionMessage";
                }
                if (exceptionKey != null)
                {
                    await ShowErrorAndClose(exceptionKey);
                }
            }

            // The handlers are attached whether loading worked or not; the measurement handlers
            // are attached only when an image with measurements was loaded.
            PropertyChanged += OnImageEditorViewModelPropertyChanged;
            SelectedMeasurements = new ObservableCollection<GraphicPrimitiveModelBase>();
            SelectedMeasurements.CollectionChanged += SelectedMeasurementsCollectionChanged;
            if (Image != null && Image.Measurements != null)
            {
                // Items already in the collection are handled here, and the CollectionChanged
                // handler covers later additions and removals.
                SubcribeOnPropertyChanged(Image.Measurements);
                Image.Measurements.CollectionChanged += MeasurementsCollectionChanged;
            }
        }

        /// <summary>
        /// Called when the view model is closing.
        /// </summary>
        /// <returns><c>true</c> if closing is allowed; otherwise <c>false</c>.</returns>
        protected override async Task<bool> CanCloseViewModelAsync()
        {
            // Changes are saved only while the application itself is not closing; the method
            // always returns true, so closing is never cancelled.
            if (!shellService.IsApplicationClosing && HasChanges)
            {
                await SaveImageModel();
            }
            return true;
        }

        private async Task ShowErrorAndClose(string errorMessageKey)
        {
            await messageService.ShowErrorAsync(
                LanguageService.GetString<ImageEditorViewModel>(errorMessageKey),
                string.Empty);
            // The document is closed only after the error message has been awaited.
            shellService.CloseDocument(this);
        }

        private async void OnReloadDocumentMessageMessageReceived(ReloadDocumentMessage message)
        {
            // The path is overwritten before the read, so after a failed read it holds the new
            // location while Image and ImagePath keep the old values.
            path = message.Data.LocalPath;
            ImageModel imageModel = null;
            string exceptionKey = null;
            try
            {
                imageModel = await imageService.ReadImageAsync(path);
            }
            catch (FileNotFoundException)
            {
                exceptionKey = "FileNotFoundExceptionMessage";
            }
            catch (NotSupportedException)
            {
                exceptionKey = "ImageFormatNotSupportedExceptionMessage";
            }
            // A file that cannot be read is reported, and the document keeps the image it holds.
            if (exceptionKey != null)
            {
                await messageService.ShowErrorAsync(
                    LanguageService.GetString<ImageEditorViewModel>(exceptionKey),
                    string.Empty);
                return;
            }
            Image = imageModel;
            SavedModificationId = Guid.Empty;
            // Undo history recorded against the previous image is dropped so that no undo step
            // acts on the new one.
            await undoManager.ResetAsync();
            // Asks WPF to re-query CanExecute so command states match the reset history.
            CommandManager.InvalidateRequerySuggested();
            ImagePath = path;
            // The recipient is unregistered under the old ContentId before that id is replaced,
            // then registered again under the URI of the new path.
            messageMediator.UnregisterRecipient(this, ContentId);
            ContentId =
                imageUriProvider.GenerateUri(path, null).ToString();
            RegisterToDocumentReload(messageMediator, ContentId);
            UpdateTitle();
            DocumentContentChangedMessage.SendWith(this);
        }

        private async Task LoadImageAsync()
        {
            // Calibration is loaded before the image is read; Calibration is then taken from the
            // loaded image and shared along with the image.
            LoadImageCalibration();
            var imageModel = await imageService.ReadImageAsync(path);
            Image = imageModel;
            SavedModificationId = Guid.Empty;
            // IsNew is copied from the view model's isNew field; SavedModificationId is reset to
            // Guid.Empty just before.
            Image.IsNew = isNew;
            DocumentContentChangedMessage.SendWith(this);
            currentImageDataService.SetData(this);
            Calibration = Image.Calibration;
            imageModelDataService.SetData(Image);
            sharedCalibrationService.SetData(Calibration);
        }

        private async Task DeleteFileCallback()
        {
            var messageResult =
                await messageService.ShowAsync(LanguageService.GetString<ImageEditorViewModel>("DeleteFileMessageBoxMessage"),
                    LanguageService.GetString<ImageEditorViewModel>("DeleteFileMessageBoxCaption"), MessageButton.YesNo, MessageImage.Question);
            // Any answer but Yes, including closing the box, leaves the file in place.
            if (messageResult != MessageResult.Yes)
            {
                return;
            }
            
            await fileSystemService.DeleteAsync(ImagePath);
            shellService.CloseDocument(this);
        }

        #region ******Rotation******

        private async Task RotateRight90Callback()
        {
            const string key = "RotateRight90";
            // The redo delegate passes its argument through unchanged; the undo delegate applies
            // the opposite turn.
            await
                undoManager.ExecuteAsync(key, async o => { await RotateRight90ImageRedoAction(); return o; },
                    o => RotateRight90ImageUndoAction());
        }

        private async Task RotateRight90ImageRedoAction()
        {
            // Height is read before the turn because the new bitmap is that many pixels wide.
            var height = Image.ImageLayer.PixelHeight;
            var b = new TransformedBitmap(Image.ImageLayer.Clone(), new RotateTransform(90));
            Image.ImageLayer = new WriteableBitmap(b);
            // Maps (x, y) to (height - y, x); for a 400×300 image, the top-left (0, 0) goes to
            // (300, 0), the top-right of the new 300×400 image, which matches a clockwise turn.
            var matrix = new Matrix(0, 1, -1, 0, height, 0);
            foreach (var measurement in Image.Measurements)
            {
                measurement.Transform(matrix);
            }
        }

        private async Task RotateLeft90Callback()
        {
            const string key = "RotateLeft90";
            await
                undoManager.ExecuteAsync(key, async o => { await RotateLeft90ImageRedoAction(); return o; }, o => RotateLeft90ImageUndoAction());
        }


        private async Task RotateLeft90ImageRedoAction()
        {
            var width = Image.ImageLayer.PixelWidth;
            var b = new TransformedBitmap(Image.ImageLayer.Clone(), new RotateTransform(-90));
            Image.ImageLayer = new WriteableBitmap(b);
            // Maps (x, y) to (y, width - x); for a 400×300 image, (0, 0) goes to (0, 400), the
            // bottom-left of the new 300×400 image.
            var matrix = new Matrix(0, -1, 1, 0, 0, width);
            foreach (var measurement in Image.Measurements)
            {
                measurement.Transform(matrix);
            }
        }

        private async Task Rotate180Callback()
        {
            const string key = "Rotate180";
            await
                undoManager.ExecuteAsync(key, async o => { await Rotate180ImageRedoAction(); return o; },
                    o => Rotate180ImageUndoAction());
        }

        /// <summary>
        /// A quarter turn is undone by the opposite quarter turn, which recomputes the bitmap and
        /// measurement positions from the current size.
        /// </summary>
        private Task RotateRight90ImageUndoAction() => RotateLeft90ImageRedoAction();

        private Task RotateLeft90ImageUndoAction() => RotateRight90ImageRedoAction();

        /// <summary>
        /// A half turn is its own inverse, so undo repeats it.
        /// </summary>
        private Task Rotate180ImageUndoAction() => Rotate180ImageRedoAction();

        private async Task Rotate180ImageRedoAction()
        {
            // Width and height are read before the turn; for a 400×300 image the point (10, 20)
            // maps to (390, 280).
            var width = Image.ImageLayer.PixelWidth;
            var height = Image.ImageLayer.PixelHeight;
            var b = new TransformedBitmap(Image.ImageLayer.Clone(), new RotateTransform(180));
            Image.ImageLayer = new WriteableBitmap(b);
            // Maps (x, y) to (-x + width, -y + height), the same half turn as the bitmap.
            var matrix = new Matrix(-1, 0, 0, -1, width, height);
            foreach (var measurement in Image.Measurements)
            {
                measurement.Transform(matrix);
            }
        }

        #endregion

        #endregion
    }
}
