using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Forms = System.Windows.Forms;

namespace ElveDex.Common.Services.Help
{
    /// <summary>
    /// Shows compiled HTML help (.chm) through the Windows HTML Help viewer. The default file is
    /// Help\ElveDex.chm beside the executable. The HelpNavigator values are those of Windows Forms,
    /// so they are passed on as they are. Windows Forms' Help takes only a Forms control as owner,
    /// so the WPF parent window is used for popups alone.
    /// </summary>
    public class HtmlHelpService : IHelpService
    {
        private const uint HH_DISPLAY_TEXT_POPUP = 0x000E;
        private const uint HH_CLOSE_ALL = 0x0012;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct HH_POPUP
        {
            public int cbStruct;
            public IntPtr hinst;
            public uint idString;
            public string pszText;
            public POINT pt;
            public int clrForeground;
            public int clrBackground;
            public RECT rcMargins;
            public string pszFont;
        }

        [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
        private static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, ref HH_POPUP dwData);

        [DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
        private static extern IntPtr HtmlHelp(IntPtr hwndCaller, string pszFile, uint uCommand, IntPtr dwData);

        private static string DefaultHelpPath
        {
            get
            {
                return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Help\\ElveDex.chm");
            }
        }

        public void ShowHelp()
        {
            this.ShowHelp(DefaultHelpPath);
        }

        public void ShowHelp(string helpPath)
        {
            Forms.Help.ShowHelp(null, helpPath);
        }

        public void ShowHelp(Window parent, string url)
        {
            this.ShowHelp(parent, url, HelpNavigator.TableOfContents);
        }

        public void ShowHelp(Window parent, string url, HelpNavigator navigator)
        {
            Forms.Help.ShowHelp(null, url, (Forms.HelpNavigator)navigator);
        }

        public void ShowHelp(Window parent, string url, string keyword)
        {
            Forms.Help.ShowHelp(null, url, keyword);
        }

        public void ShowHelp(Window parent, string url, HelpNavigator command, object parameter)
        {
            Forms.Help.ShowHelp(null, url, (Forms.HelpNavigator)command, parameter);
        }

        public void ShowHelpIndex(Window parent, string url)
        {
            Forms.Help.ShowHelpIndex(null, url);
        }

        /// <summary>
        /// The location is in screen pixels; the popup uses the viewer's default colours, margins
        /// and font.
        /// </summary>
        public void ShowPopup(Window parent, string caption, Point location)
        {
            var popup = new HH_POPUP
            {
                pszText = caption,
                pt = new POINT { X = (int)location.X, Y = (int)location.Y },
                clrForeground = -1,
                clrBackground = -1,
                rcMargins = new RECT { Left = -1, Top = -1, Right = -1, Bottom = -1 }
            };
            popup.cbStruct = Marshal.SizeOf(popup);

            HtmlHelp(GetHandle(parent), null, HH_DISPLAY_TEXT_POPUP, ref popup);
        }

        /// <summary>
        /// Closes every help window the viewer opened for this process.
        /// </summary>
        public void CloseHelp(string helpPath)
        {
            HtmlHelp(IntPtr.Zero, null, HH_CLOSE_ALL, IntPtr.Zero);
        }

        private static IntPtr GetHandle(Window window)
        {
            return window != null ? new WindowInteropHelper(window).Handle : IntPtr.Zero;
        }
    }
}
