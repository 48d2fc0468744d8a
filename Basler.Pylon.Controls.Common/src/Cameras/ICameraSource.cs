using System;

namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	/// Interface of camera source
	/// </summary>
	public interface ICameraSource
	{
		/// <summary>
		/// Gets or sets the camera
		/// </summary>
		ICamera Camera { get; set; }

		/// <summary>
		/// Occurs when camera property changed
		/// </summary>
		event EventHandler<CameraEventArgs> CameraChanged;
	}
}
