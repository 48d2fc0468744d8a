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
		Opened
	}
}
