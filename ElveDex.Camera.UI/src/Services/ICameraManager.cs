/*
 * Declares a read-only observable camera list, a settable current camera and a change event for
 * subscribers.
 */
using ElveDex.Camera.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace ElveDex.Camera.UI.Services
{
    public interface ICameraManager
    {
        event EventHandler CurrentCameraChanged;

        ReadOnlyObservableCollection<ICamera> Cameras { get; }

        ICamera CurrentCamera { get; set; }
    }
}
