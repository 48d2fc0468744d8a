/*
 * Reports the screen DPI of the application's main window, and throws InvalidOperationException
 * when no main window exists yet.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ElveDex.Common.Services.Interfaces;

namespace ElveDex.Common.Services
{
    internal class DisplayService : IDisplayService
    {
        public double DpiX
        {
            get
            {
                EnsureMainAppWindowExists();
                // TransformToDevice scales WPF units of 1/96 inch to pixels, so a 1.5 factor at
                // 150% scaling gives 1.5 * 96 = 144 DPI.
                return PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice.M11 * 96.0;
            }
        }

        public double DpiY
        {
            get
            {
                EnsureMainAppWindowExists();
                // M22 is the vertical factor, computed the same way.
                return PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice.M22 * 96.0;
            }
        }

        private void EnsureMainAppWindowExists()
        {
            if (Application.Current.MainWindow == null)
            {
                throw new InvalidOperationException("Application must have main window.");
            }
        }
    }
}
