namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	/// Enumeration of states of camera
	/// </summary>
	public enum CameraState
	{
		/// <summary>
		/// Indicates that state of camera cannot be determined
		/// </summary>
		Unknown = 0x00,

		/// <summary>
		/// The camera is available
		/// </summary>
		Available = 0x1,

		/// <summary>
		/// The camera is available but not suitable
		/// </summary>
		Blocked,

		/// <summary>
		/// The camera is opened
		/// </summary>
		Opened,

		/// <summary>Same as <see cref="Opened"/>.</summary>
		Open = Opened,
		/// <summary>Same as <see cref="Available"/>.</summary>
		Idle = Available,
		/// <summary>Same as <see cref="Available"/>.</summary>
		Found = Available,
		/// <summary>Same as <see cref="Available"/>: the camera is found but not opened.</summary>
		Closed = Available,
		/// <summary>Same as <see cref="Blocked"/>.</summary>
		Busy = Blocked,
		/// <summary>Same as <see cref="Blocked"/>.</summary>
		Paused = Blocked,
		/// <summary>Same as <see cref="Unknown"/>.</summary>
		Unavailable = Unknown
	}
}
