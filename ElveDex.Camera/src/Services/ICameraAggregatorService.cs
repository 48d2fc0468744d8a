using System;
using System.Collections.ObjectModel;
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.Services
{
	/// <summary>
	/// Interface for a service that is capable of discovering cameras.
	/// </summary>
	public interface ICameraAggregatorService
		: IDisposable
	{
		/// <summary>
		/// Gets the cameras available.
		/// </summary>
		/// <value>The cameras available.</value>
		ReadOnlyObservableCollection<ICamera> AvailableCameras { get; }

		/// <summary>
		/// Rescans for cameras and updates AvailableCameras accordingly.
		/// </summary>
		void Refresh();
	}
	}
