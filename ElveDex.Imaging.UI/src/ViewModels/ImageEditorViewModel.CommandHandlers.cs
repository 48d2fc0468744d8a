/*
 * Wires the image editor's tools, commands and change tracking. It registers the drawing,
 * measurement and crop tools, turns undo manager events into modification ids, and routes rotate,
 * flip, filter, save and close commands to their callbacks. CurrentModificationId and
 * SavedModificationId together drive HasChanges, which in turn drives the window title. The crop
 * tool is switched off before undo, redo, file deletion and every rotate or flip, and those image
 * operations are queued on the WPF dispatcher with failures logged. Resize and every bitmap filter
 * end in FilterImage, and a scale bar is created from stored settings when its visibility changes
 * and the image has none yet.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Catel.Messaging;
using Catel.MVVM;
using ElveDex.Common.Constants;
using ElveDex.Common.Extensions;
using ElveDex.Common.Messages;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.Tools;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Controls;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Factories;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using ElveDex.Imaging.UI.Interfaces;

namespace ElveDex.Imaging.UI.ViewModels
{
    public partial class ImageEditorViewModel
        : DockableViewModelBase, IPrintableService, IContentRenderer<IImageEditorRenderOptions>, IImageEditorRenderOptions, ICustomPrintSettings, IHasChanges,
        Imaging.UI.Interfaces.ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration,
        ElveDex.Common.Services.Ribbon.IMeasurementApperanceSettings
    {
        /// <summary>
        /// One logger is shared by all editor instances; the rotate, flip and save paths write
        /// caught exceptions to it instead of rethrowing them.
        /// </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds the tool manager used by the editor, with Selection as the default tool.
        /// </summary>
        private IToolManager<IImageEditorToolContext> RegisterTools()
        {
            // Tools are registered under string keys, and SetDefaultTool looks up "Selection" by
            // that key, so renaming that registration means changing both strings. Calibration and
            // Crop are the only tools registered with MustBeUnchecked; every other tool uses
            // ShouldBeUnchecked.
            return new ToolManager<IImageEditorToolContext>(false)
                .RegisterTool(Selection.Tool, "Selection", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(RectangleMeasurementControl.Tool, "Rectangle", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(EllipseMeasurementControl.Tool, "Ellipse", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(PolygonMeasurementControl.Tool, "Polygon", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(TextControl.Tool, "Text", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ElveDex.Imaging.Controls.Calibration.Tool, "Calibration", ToolCompletionBehavior.MustBeUnchecked)
                .RegisterTool(LineMeasurementControl.Tool, "Line", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ParallelMeasurementControl.Tool, "Parallel", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(PolylineMeasurementControl.Tool, "Polyline", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.ETool, "ArrowE", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.NTool, "ArrowN", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.NeTool, "ArrowNE", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.NwTool, "ArrowNW", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.STool, "ArrowS", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.SeTool, "ArrowSE", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.SwTool, "ArrowSW", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ArrowControl.WTool, "ArrowW", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(AngleMeasurementControl.Tool, "Angle", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(LinearAngleMeasurementControl.Tool, "LinearAngle", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CircleMeasurementControl.Tool, "CircleR", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CircleDMeasurementControl.Tool, "CircleD", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CircleTMeasurementControl.Tool, "CircleT", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CounterControl.DiamondTool, "DiamondCounter", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CounterControl.RectangularTool, "RectangularCounter", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(CounterControl.RoundTool, "RoundCounter", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(ImageEditor.HandTool, "Hand", ToolCompletionBehavior.ShouldBeUnchecked)
                .RegisterTool(cropTool, "Crop", ToolCompletionBehavior.MustBeUnchecked)
                .SetDefaultTool("Selection");
        }

        #region Event handlers
        /// <summary>
        /// Called whenever HasChanges changes, so the title always reflects the unsaved state.
        /// </summary>
        private void UpdateTitle()
        {
            var fileName = Path.GetFileName(path);

            // Example: a path ending in scan.png gives "scan.png*" while there are unsaved changes
            // and "scan.png" otherwise.
            Title = HasChanges ? $"{fileName}*" : fileName;
        }

        private void UpdateHasChanges()
        {
            // Example: after a save at id A, executing action B sets CurrentModificationId to B,
            // so HasChanges becomes true and the title gains an asterisk; undoing B restores A and
            // both revert.
            HasChanges = SavedModificationId != CurrentModificationId;
        }

        private void RegisterToDocumentReload(IMessageMediator messageMediator, string tag)
        {
            // Because the registration carries a tag, only ReloadDocumentMessage instances sent
            // with the same tag reach this editor's handler.
            messageMediator.Register<ReloadDocumentMessage>(this, OnReloadDocumentMessageMessageReceived, tag);
        }

        /// <summary>
        /// Picks the calibration whose id matches the stored default, reading both values from the
        /// settings service on each call.
        /// </summary>
        private CalibrationModel LoadImageCalibration()
        {
            var list      = settingsService.GetSetting<CalibrationsList>("Calibrations");
            var defaultId = settingsService.GetSetting<Guid>("DefaultCalibration");
            // SingleOrDefault throws if two calibrations share the default id; when no entry
            // matches, NoneCalibration is returned instead of null.
            return list.SingleOrDefault(x => x.Id == defaultId) ?? CalibrationsList.NoneCalibration;
        }

        /// <summary>
        /// Last link of the chain from modification id to HasChanges to title.
        /// </summary>
        private void OnHasChangesChanged(AdvancedPropertyChangedEventArgs e)
        {
            UpdateTitle();
        }

        /// <summary>
        /// Both id change handlers recompute HasChanges, so it stays correct whichever of the two
        /// ids moves.
        /// </summary>
        private void OnCurrentModificationIdChanged(AdvancedPropertyChangedEventArgs e)
        {
            UpdateHasChanges();
        }

        private void OnSavedModificationIdChanged(AdvancedPropertyChangedEventArgs e)
        {
            UpdateHasChanges();
        }

        /// <summary>
        /// Each time the command property is replaced, the shared command service is given the new
        /// instance under the same key, so shared bindings call the current command and not a stale
        /// one. The three handlers below follow the same pattern.
        /// </summary>
        private void OnZoomInCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomInCommand, ZoomInCommand);
        }

        private void OnZoomOutCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.ZoomOutCommand, ZoomOutCommand);
        }

        private void OnOriginalSizeCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.OriginalSizeCommand, OriginalSizeCommand);
        }

        private void OnFitToViewCommandChanged(AdvancedPropertyChangedEventArgs e)
        {
            sharedCommandService.RegisterCommand(CommandKeys.FitToViewCommand, FitToViewCommand);
        }

        /// <summary>
        /// Raised by the undo manager before a redo; the work is delegated so it can be marshalled
        /// to the UI thread.
        /// </summary>
        private void undoManager_BeforeRedo(object sender, EventArgs e)
        {
            BeforeRedo();
        }

        private void UndoManager_ActionPerformed(object sender, UndoManagerEventArgs e)
        {
            // CurrentModificationId tracks the action that the visible image now reflects. Execute
            // or Redo moves it to that action's id. Undo or Reset moves it back to the previous
            // action's id, so undoing back to the saved state makes it equal to SavedModificationId
            // again and clears HasChanges.
            switch (e.ActionType)
            {
                case UndoManagerActionType.Execute:
                case UndoManagerActionType.Redo:
                    CurrentModificationId = e.Id;
                    break;

                case UndoManagerActionType.Undo:
                case UndoManagerActionType.Reset:
                    CurrentModificationId = e.PrevActionId;
                    break;
            }
        }

        /// <summary>
        /// Deactivates the crop tool before a redo changes the image.
        /// </summary>
        private void BeforeRedo()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke blocks until the re-entered call finishes on the UI thread, so the crop
                // tool is off before the redo proceeds; the recursive call then takes the else
                // branch.
                Application.Current.Dispatcher.Invoke(new Action(BeforeRedo));
            }
            else
            {
                if (ToolManager.ActiveTool == cropTool)
                {
                    ToolManager.ActiveTool = null;
                }
            }
        }

        private void undoManager_BeforeUndo(object sender, EventArgs e)
        {
            BeforeUndo();
        }

        /// <summary>
        /// Same as BeforeRedo, but for undo: runs on the UI thread and drops the crop tool if it is
        /// active.
        /// </summary>
        private void BeforeUndo()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(new Action(BeforeUndo));
            }
            else
            {
                if (ToolManager.ActiveTool == cropTool)
                {
                    ToolManager.ActiveTool = null;
                }
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Toggles crop on and off. Turning it off leaves no active tool rather than restoring the
        /// previously active one.
        /// </summary>
        private void ToggleCropCommandExcecute()
        {
            ToolManager.ActiveTool = ToolManager.ActiveTool == cropTool ? null : cropTool;
        }

        private Task CloseCommandExcecute()
        {
            // FromCurrentSynchronizationContext schedules CloseDocument on the caller's
            // synchronization context, normally the UI thread, as a queued task instead of an
            // inline call. It throws if the calling thread has no current synchronization context.
            return Task.Factory.StartNew
            (
                () => shellService.CloseDocument(this),
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.FromCurrentSynchronizationContext()
            );
        }

        /// <summary>
        /// Crop is deactivated first, and only then is the delete callback awaited.
        /// </summary>
        private async Task DeleteImageFileCommandExcecute()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            await DeleteFileCallback();
        }

        /// <summary>
        /// The toggle state of FullScreenCommand decides which message is broadcast: toggled on
        /// enters full screen, toggled off leaves it.
        /// </summary>
        private void FullScreen()
        {
            if (FullScreenCommand.Toggled)
                FullScreenMessage.SendWith(this);
            else
                ExitFullScreenMessage.SendWith(this);
        }

        /// <summary>
        /// Resize uses the same FilterImage path as the bitmap filters, passing false as its last
        /// argument.
        /// </summary>
        private Task Resize()
        {
            return FilterImage(new ResizeFactory(), Image, false);
        }
        /// <summary>
        /// Returns null instead of a task when the image has no layer, so no rotation is attempted;
        /// the other rotate and flip commands check the same way.
        /// </summary>
        private Task RotateRight90CommandExcecute()
        {
            if (Image.ImageLayer == null) return null;
            return RotateRight90Async();

        }
        /// <summary>
        /// Every rotate and flip method follows this shape: deactivate crop, skip the work when
        /// there is no dispatcher, queue the callback on the dispatcher and log any exception that
        /// reaches the catch.
        /// </summary>
        private async Task RotateRight90Async()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            try
            {
                // Returning here means the rotation silently does nothing when no dispatcher is
                // available.
                if (Application.Current.Dispatcher == null) return;
                // The rotation is queued on the dispatcher because layers and bitmaps belong to
                // the UI thread.
                await Application.Current.Dispatcher.InvokeAsync(
                    async () => await RotateRight90Callback());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private Task RotateLeft90CommandExcecute()
        {
            if (Image.ImageLayer == null) return null;
            return RotateLeft90Async();
        }

        /// <summary>
        /// Same steps as RotateRight90Async, calling RotateLeft90Callback.
        /// </summary>
        private async Task RotateLeft90Async()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            try
            {
                if (Application.Current.Dispatcher == null) return;
                await Application.Current.Dispatcher.InvokeAsync(
                    async () => await RotateLeft90Callback());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private Task Rotate180CommandExcecute()
        {
            return Image.ImageLayer == null ? null : Rotate180Async();
        }

        /// <summary>
        /// Same steps as RotateRight90Async, calling Rotate180Callback.
        /// </summary>
        private async Task Rotate180Async()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            try
            {
                if (Application.Current.Dispatcher == null) return;
                await Application.Current.Dispatcher.InvokeAsync(
                    async () => await Rotate180Callback());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private Task FlipHorizontalCommandExcecute()
        {
            return Image.ImageLayer == null ? null : FlipHorizontalAsync();
        }

        /// <summary>
        /// Same steps as the rotations, calling FlipHorizontal on the dispatcher.
        /// </summary>
        private async Task FlipHorizontalAsync()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            try
            {
                if (Application.Current.Dispatcher == null) return;
                await Application.Current.Dispatcher.InvokeAsync(
                    async () => await FlipHorizontal());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private Task FlipVerticalCommandExcecute()
        {
            return Image.ImageLayer == null ? null : FlipVerticalAsync();
        }

        /// <summary>
        /// Same steps as the rotations, calling FlipVertical on the dispatcher.
        /// </summary>
        private async Task FlipVerticalAsync()
        {
            if (ToolManager.ActiveTool == cropTool)
            {
                ToolManager.ActiveTool = null;
            }

            try
            {
                if (Application.Current.Dispatcher == null) return;
                await Application.Current.Dispatcher.InvokeAsync(
                    async () => await FlipVertical());
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Undo and Redo act through the undoManager field, while the CanUndo and CanRedo checks
        /// read the UndoManager property. Each completed action raises ActionPerformed, which moves
        /// CurrentModificationId.
        /// </summary>
        private Task Undo()
        {
            return undoManager.UndoAsync();
        }

        private bool CanUndo()
        {
            return UndoManager.CanUndo;
        }

        private Task Redo()
        {
            return undoManager.RedoAsync();
        }

        private bool CanRedo()
        {
            return UndoManager.CanRedo;
        }

        /// <summary>
        /// Save is queued on the dispatcher like the image transforms; any exception that reaches
        /// the catch is logged, not shown to the user.
        /// </summary>
        private async Task SaveImageModel()
        {
            try
            {
                if (Application.Current.Dispatcher == null) return;
                await Application.Current.Dispatcher.InvokeAsync(
                async () =>
                {
                    await Save();
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Full screen is exited before the SaveAs backstage page is opened.
        /// </summary>
        private void SaveAs()
        {
            ExitFullScreenMessage.SendWith(this);
            shellService.OpenBackstage(new Uri("ribbon:backstage/SaveAs"));
        }

        /// <summary>
        /// Save is enabled only when the image service can write the format of the current path;
        /// otherwise the user has to go through SaveAs.
        /// </summary>
        private bool CanSaveImageModel()
        {
            return imageService.CanWriteFormat(path);
        }

        /// <summary>
        /// Each filter command builds a fresh factory per call and hands it to ApplyBitmapFilter,
        /// so no filter state is kept between runs.
        /// </summary>
        private Task Blur()
        {
            return
                ApplyBitmapFilter(new BlurFactory());
        }

        private Task Sharpen()
        {
            return ApplyBitmapFilter(new SharpenFactory());
        }

        private Task GaussianBlur()
        {
            return ApplyBitmapFilter(new GaussianBlurFactory());
        }

        private Task GaussianSharpen()
        {
            return ApplyBitmapFilter(new GaussianSharpenFactory());
        }

        private Task Invert()
        {
            return ApplyBitmapFilter(new InvertFactory());
        }

        private Task Edges()
        {
            return ApplyBitmapFilter(new EdgesFactory());
        }

        private Task BrightnessContrast()
        {
            return ApplyBitmapFilter(new BrightnessContrastFactory());
        }

        private Task Gamma()
        {
            return ApplyBitmapFilter(new GammaFactory());
        }

        private Task AdjustRGB()
        {
            return ApplyBitmapFilter(new AdjustRGBFactory());
        }

        private Task AdjustHSL()
        {
            return ApplyBitmapFilter(new AdjustHSLFactory());
        }

        private Task Erosion()
        {
            return ApplyBitmapFilter(new ErosionFactory());
        }

        private Task Dilatation()
        {
            return ApplyBitmapFilter(new DilatationFactory());
        }

        private Task Opening()
        {
            return ApplyBitmapFilter(new OpeningFactory());
        }

        private Task ClosingFilter()
        {
            return ApplyBitmapFilter(new ClosingFactory());
        }
        #endregion

        private void OnImageEditorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Type<ImageEditorViewModel>.ExtractPropertyNameWithoutType(x => x.IsActive))
            {
                ServiceLocator.Default.ResolveType<ICommandManager>();
            }
        }

        #region ScaleBar Models
        /// <summary>
        /// Shows or hides the image's scale bar, creating one first if the image has none yet.
        /// </summary>
        private void OnIsScaleBarVisibleChanged()
        {
            var scaleBarModel = FindScaleBar();
            if (scaleBarModel == null)
            {
                // Stored ScaleBarSettings are the template; when none are stored, a default
                // ScaleBarModel is used.
                var source = settingsService.GetSetting<ScaleBarModel>("ScaleBarSettings")
                             ?? new ScaleBarModel();

                // Cloning gives the image its own instance, so later edits to the image's scale
                // bar do not change the object returned from settings.
                scaleBarModel = Clone(source);

                // The new model is added to the image's extra info and also handed to the shared
                // scale bar service, so both refer to the same instance.
                Image.ExtraInfoItems.Add(scaleBarModel);
                sharedScaleBarService.SetData(scaleBarModel);
            }

            // Applied to both new and existing bars; for a new bar this overrides the IsVisible
            // value copied from settings.
            scaleBarModel.IsVisible = IsScaleBarVisible;
        }

        /// <summary>
        /// Copies twelve properties one by one; any ScaleBarModel property not listed here keeps
        /// the value set by the parameterless constructor.
        /// </summary>
        private ScaleBarModel Clone(ScaleBarModel source)
        {
            return new ScaleBarModel()
            {
                IsVisible                       = source.IsVisible,
                Tickmarks                       = source.Tickmarks,
                ScaleBarLengthRestriction       = source.ScaleBarLengthRestriction,
                ScaleBarLengthRestrictionType   = source.ScaleBarLengthRestrictionType,
                TickWidth                       = source.TickWidth,
                TickHeight                      = source.TickHeight,
                TickBorderWidth                 = source.TickBorderWidth,
                LabelColorString                = source.LabelColorString,
                BackgroundString                = source.BackgroundString,
                ForegroundString                = source.ForegroundString,
                FontSize                        = source.FontSize,
                FontWeightValue                 = source.FontWeightValue
            };
        }

        /// <summary>
        /// Returns null when there is no image or no extra info list, and the caller treats that
        /// the same as having no scale bar.
        /// </summary>
        private ScaleBarModel FindScaleBar()
        {
            if (Image == null || Image.ExtraInfoItems == null) return null;
            // SingleOrDefault throws if the image holds more than one ScaleBarModel, so the image
            // must keep at most one.
            return Image.ExtraInfoItems.OfType<ScaleBarModel>().SingleOrDefault();
        }
        #endregion

        /// <summary>
        /// The command is registered with the global command manager only while this editor is
        /// active; an inactive editor leaves existing registrations alone.
        /// </summary>
        private void RegisterCommandIfActive(string commandName, ICatelCommand command)
        {
            var commandManager = ServiceLocator.Default.ResolveType<ICommandManager>();
            if (IsActive)
            {
                commandManager.RegisterCommand(commandName, command);
            }
        }

        /// <summary>
        /// All bitmap filters run against the current Image through this single path.
        /// </summary>
        private Task ApplyBitmapFilter(IGraphicFilterFactory filterFactory)
        {
            // Bitmap filters pass true and Resize passes false to FilterImage. That flag is the
            // only thing that differs between the two paths.
            return FilterImage(filterFactory, Image, true);
        }
    }
}
