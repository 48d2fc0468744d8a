// Stands in for Hardcodet NotifyIcon's TaskbarIcon (Hardcodet.Wpf.TaskbarNotification): a WPF
// element that shows a balloon tip from the notification area through the Win32 notify icon.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private readonly NotifyIcon notifyIcon = new NotifyIcon { Icon = SystemIcons.Application };

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            notifyIcon.Visible = true;
            notifyIcon.ShowBalloonTip(10000, title, message, (ToolTipIcon)symbol);
        }

        public void Dispose()
        {
            notifyIcon.Dispose();
        }
    }
}
