/*
 * Everything an image editor tool needs from its host: the image model, the view scale with a
 * change event, stroke and font settings, undo and adorner services, and the layers and surfaces
 * tools draw on or toggle. Tools read input through GetInputEvents and GetMousePointScaled, and
 * can switch the tool input and selection surfaces on or off through their settable flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ElveDex.Common.Models;
using Catel.Services;
using ElveDex.Common.Controls;
using ElveDex.Imaging.Controls;
using ElveDex.Imaging.Models;
using ElveDex.Common.Services;
using ElveDex.Common;
using ElveDex.Imaging.Converters;
using ElveDex.Imaging.Resources;
using System.Reactive.Linq;
using ElveDex.Common.Services.Undo;
using System.Windows.Controls;
using ElveDex.Common.Tools;


namespace ElveDex.Imaging.Tools
{
    public interface IImageEditorToolContext
    {
        ImageModel Model { get; }

        IAdornerService AdornerService { get; }

        ILanguageService LanguageService { get; }

        double ScaleX { get; }

        double ScaleY { get; }

        Color StrokeColor { get; }

        double StrokeWidth { get; }

        IUndoManager UndoManager { get; }

        bool IsToolInputSurfaceActive { get; set; }

        bool IsSelectionSurfaceActive { get; set; }

        FrameworkElement PrimitivesLayer { get; }

        FrameworkElement ToolInputSurface { get; }

        FrameworkElement SelectionSurface { get; }

        IInputEvents GetInputEvents();

        void PushCursor(System.Windows.Input.Cursor cursor);

        System.Windows.Input.Cursor PopCursor();

        Point GetMousePointScaled(MouseEventArgs args);

        string GenerateId(Type type);

        void AddCalibration(CalibrationModel calibration);

        ReadOnlyCollection<Controls.IGraphicPrimitiveControl> GetPrimitives();

        event EventHandler ScaleChanged;

        FontFamily ItemsFontFamily { get; }

        int ItemsFontSize { get; }

        bool IsPanningEnabled { get; set; }


        /// <summary>
        /// A Subject of Unit carries no payload, so subscribers learn only that a selection state
        /// notification occurred and must query the state themselves.
        /// </summary>
        Subject<Unit> SelectionStateObservable { get; }
    }
}
