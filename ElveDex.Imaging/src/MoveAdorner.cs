/*
 * An adorner for graphic primitive controls that records moves under the "UndoRedoMove" action
 * name and shows a custom mouse-over cursor. A right-button release is passed on to
 * ImmediateParent as a plain MouseUp event. When ImmediateParent is null, the release is neither
 * forwarded nor passed to the base handler.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElveDex.Imaging.Controls;
using ElveDex.Imaging.Services;
using ElveDex.Imaging.Tools;

namespace ElveDex.Imaging
{
    public class MoveAdorner<T> : Adorner<T>
        where T : IGraphicPrimitiveControl
    {
        public FrameworkElement ImmediateParent
        {
            get;
            set;
        }

        public MoveAdorner(IImageEditorServices imageEditorServices, T adornedElement, Func<T, Point> getPoint, bool dynamicSize = false) : base(imageEditorServices, adornedElement, getPoint, dynamicSize)
        {
            actionName = "UndoRedoMove";
            Cursor = ImageEditorToolBase.GetCustomCursor(@"pack://application:,,,/ElveDex.Resources;component/Cursors/MouseOver.cur");
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (ImmediateParent != null)
            {
                // The new arguments keep the original device, timestamp and button, but use
                // MouseUpEvent with this adorner as Source, so the parent's MouseUp handlers
                // receive it.
                var newEventArgs = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice) { RoutedEvent = UIElement.MouseUpEvent, Source = this };
                ImmediateParent.RaiseEvent(newEventArgs);
            }
        }
    }
}
