using System.ComponentModel;

namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	///     Specifies a type of camera.
	/// </summary>
	public enum CameraType
	{
		/// <summary>
		///     Unknown camera type. For example, this is the type of an emulator.
		/// </summary>
		[Description("Other")]
		Other,

		/// <summary>
		///     Camera that meets the USB 3.0 specification.
		/// </summary>
		[Description("USB 3.0")]
		Usb,

		/// <summary>
		///     Camera that meets the Gigabit Ethernet specification.
		/// </summary>
		[Description("Gigabit Ethernet")]
		GigE,

		/// <summary>
		///     Camera that meets the CameraLink specification.
		/// </summary>
		[Description("Camera Link")]
		CamLink
	}
}
