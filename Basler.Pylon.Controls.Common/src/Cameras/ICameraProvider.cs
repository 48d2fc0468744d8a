using System;
using System.Collections.Generic;

namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	/// Interface of camera provider
	/// </summary>
	public interface ICameraProvider : IDisposable
	{
		/// <summary>
		/// Gets the list of connected cameras
		/// </summary>
		IList<ICamera> Cameras { get; }

		/// <summary>
		/// Gets or sets a value indicating auto actualization status
		/// </summary>
		bool IsAutoActualizationOn { get; set; }

		/// <summary>
		/// Gets or sets a value indicating actualization interval in ms
		/// </summary>
		long AutoActualizePeriod { get; set; }

		/// <summary>
		/// Actualizes camera list
		/// </summary>
		void Actualize();

		/// <summary>
		/// Removes all cameras
		/// </summary>
		void Clear();

		/// <summary>
		/// Occurs when the list of available cameras has changed.
		/// </summary>
		event EventHandler<EventArgs> CameraListChanged;

		/// <summary>
		/// Occurs when the camera is changed.
		/// </summary>
		event EventHandler<CameraEventArgs> CameraChanged;

		/// <summary>
		/// Occurs when any camera is disconnected.
		/// </summary>
		event EventHandler<CameraEventArgs> CameraDisconnected;
	}
}
