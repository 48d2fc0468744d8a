/*
 * Gives a video preview editing tool the current bitmap, scale factors, stroke color, input and
 * selection surfaces, renderer, adorner and language services, cursor push and pop, and scaled
 * mouse positions.
 */
using Catel.Services;
using ElveDex.Camera.Interfaces;
using ElveDex.Common.Services;
using ElveDex.Common.Tools;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Camera.UI.Tools
{
    public interface IVideoPreviewEditorToolContext
    {
        BitmapSource Image { get; }
        IAdornerService AdornerService { get; }
        ILanguageService LanguageService { get; }
        double ScaleX { get; }
        double ScaleY { get; }
        Color StrokeColor { get; }
        /// <summary>
        /// These two activation flags are the only settable members, so a tool switches the
        /// surfaces through them.
        /// </summary>
        Boolean IsToolInputSurfaceActive { get; set; }
        Boolean IsSelectionSurfaceActive { get; set; }
        FrameworkElement ToolInputSurface { get; }
        FrameworkElement SelectionSurface { get; }
        IRenderer Renderer { get; }
        IInputEvents GetInputEvents();
        void PushCursor(Cursor cursor);
        Cursor PopCursor();
        Point GetMousePointScaled(MouseEventArgs args);
        event EventHandler ScaleChanged;
    }
}
