/*
 * Describes a camera that pushes frames through an observable stream and reports its format, frame
 * rate and availability. It also exposes adjustable settings and a settings dialog, and raises
 * events on resolution change, disconnection, connection and button presses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace ElveDex.Camera.Interfaces
{
	public interface ICamera : INotifyPropertyChanged, IDisposable
	{
		IObservable<IFrame> FrameStream { get; }

		string Name { get; }

		IResolution Resolution { get; }

		PixelFormat PixelFormat { get; }

		float Fps { get; }

		bool IsVideoStreamingOn { get; }

		bool IsAvailable { get; }

		string SerialNumber { get; }

		ICollection<ICameraSettingItem> CameraSettingItems { get; }

		void ShowSettingsModalDialog(IntPtr winHandle);

		event EventHandler<EventArgs> ResolutionChanged;

		event EventHandler<EventArgs> Disconnected;

		event EventHandler<EventArgs> Connected;

		event EventHandler<ButtonPressedEventArgs> ButtonPressed;
	}
	}
