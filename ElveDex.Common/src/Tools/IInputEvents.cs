using System;
using System.Windows;
using System.Windows.Input;

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// Events of a certain view.
    /// </summary>
    public interface IInputEvents
    {
        /// <summary>
        /// Gets the preview mouse down.
        /// </summary>
        /// <value>
        /// The preview mouse down.
        /// </value>
        IObservable<MouseButtonEventArgs> PreviewMouseDown { get; }

        /// <summary>
        /// Gets the mouse down.
        /// </summary>
        /// <value>
        /// The mouse down.
        /// </value>
        IObservable<MouseButtonEventArgs> MouseDown { get; }

        /// <summary>
        /// Gets the mouse move.
        /// </summary>
        /// <value>
        /// The mouse move.
        /// </value>
        IObservable<MouseEventArgs> MouseMove { get; }

        /// <summary>
        /// Gets the preview mouse up.
        /// </summary>
        /// <value>
        /// The preview mouse up.
        /// </value>
        IObservable<MouseButtonEventArgs> PreviewMouseUp { get; }

        /// <summary>
        /// Only right-button releases come through here, observed in the preview phase before
        /// MouseUp.
        /// </summary>
        IObservable<MouseButtonEventArgs> PreviewMouseRightButtonUp { get; }

        /// <summary>
        /// Gets the mouse up.
        /// </summary>
        /// <value>
        /// The mouse up.
        /// </value>
        IObservable<MouseButtonEventArgs> MouseUp { get; }

        /// <summary>
        /// Gets the key down.
        /// </summary>
        /// <value>
        /// The key down.
        /// </value>
        IObservable<KeyEventArgs> KeyDown { get; }

        /// <summary>
        /// Gets the <see cref="E:KeyUp" />.
        /// </summary>
        /// <value>
        /// The <see cref="KeyEventArgs"/> instance containing the event data.
        /// </value>
        IObservable<KeyEventArgs> KeyUp { get; }
    }
}
