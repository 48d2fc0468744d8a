/*
 * Describes a camera control service that offers preview start and stop commands and resolution
 * and pixel-format settings, and reports preview state as a property, per camera through
 * GetIsPreviewActive, and through a PreviewStateChanged event whose args name the camera.
 */
using System;
using System.ComponentModel;
using Catel.MVVM;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Control
{
    public interface ICameraControlService : INotifyPropertyChanged
    {
        bool IsPreviewActive { get; }

        Command StartPreviewCurrentCommand { get; }

        Command StopPreviewCurrentCommand { get; }

        ICameraSettingEnum ResolutionSetting { get; }

        ICameraSettingEnum PixelFormatSetting { get; }

        bool GetIsPreviewActive(ICamera camera);

        event EventHandler<CameraEventArgs> PreviewStateChanged;
    }
}
