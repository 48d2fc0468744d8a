using System;
using System.Windows.Interop;

namespace ElveDex.Common.Services.Clipboard
{
    /// <summary>
    /// Joins the clipboard viewer chain with a hidden message-only window and raises Changed on
    /// each clipboard change. Messages are passed on to the next viewer in the chain.
    /// </summary>
    public class ClipboardMonitor : IClipboardMonitor
    {
        private static readonly IntPtr HwndMessage = new IntPtr(-3);

        private HwndSource source;

        private IntPtr nextViewer;

        public event EventHandler<EventArgs> Changed;

        /// <summary>
        /// A second call while monitoring does nothing.
        /// </summary>
        public void Init()
        {
            if (this.source != null)
            {
                return;
            }

            this.source = new HwndSource(new HwndSourceParameters("ClipboardMonitor") { ParentWindow = HwndMessage, WindowStyle = 0 });
            this.source.AddHook(this.WndProc);
            this.nextViewer = Win32.SetClipboardViewer(this.source.Handle);
        }

        public void Close()
        {
            if (this.source == null)
            {
                return;
            }

            Win32.ChangeClipboardChain(this.source.Handle, this.nextViewer);
            this.nextViewer = IntPtr.Zero;
            this.source.RemoveHook(this.WndProc);
            this.source.Dispose();
            this.source = null;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case Win32.WM_DRAWCLIPBOARD:
                    this.OnChanged();
                    if (this.nextViewer != IntPtr.Zero)
                    {
                        Win32.SendMessage(this.nextViewer, msg, wParam, lParam);
                    }
                    handled = true;
                    break;

                case Win32.WM_CHANGECBCHAIN:
                    // The viewer leaving the chain is our next one: link past it.
                    if (wParam == this.nextViewer)
                    {
                        this.nextViewer = lParam;
                    }
                    else if (this.nextViewer != IntPtr.Zero)
                    {
                        Win32.SendMessage(this.nextViewer, msg, wParam, lParam);
                    }
                    handled = true;
                    break;
            }

            return IntPtr.Zero;
        }

        private void OnChanged()
        {
            var handler = this.Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
