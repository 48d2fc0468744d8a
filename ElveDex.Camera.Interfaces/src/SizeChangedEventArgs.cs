/*
 * Event data carrying a size before and after a change. Either value may be null, and both are
 * stored as given and exposed read-only.
 */
using System;
using System.Windows;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Custom event for when size is changed
    /// </summary>
    public class SizeChangedEventArgs : EventArgs
    {
        private readonly Size? oldValue;
        private readonly Size? newValue;

        public Size? OldValue
        {
            get { return this.oldValue; }
        }

        public Size? NewValue
        {
            get { return this.newValue; }
        }

        public SizeChangedEventArgs(Size? oldVal, Size? newVal)
        {
            this.oldValue = oldVal;
            this.newValue = newVal;
        }
    }
}
