/*
 * P/Invoke declarations for the Windows clipboard viewer chain: adding a window to the chain,
 * removing it, and passing messages on to the next viewer. The two constants identify the
 * clipboard-changed and chain-changed messages. SetLastError lets callers read the Win32 error
 * after a failed call.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Services.Clipboard
{
    internal static class Win32
    {
        internal const int WM_DRAWCLIPBOARD = 0x0308;
        internal const int WM_CHANGECBCHAIN = 0x030D;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
    }
}
