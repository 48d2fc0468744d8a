using System.ComponentModel;
using Basler.Pylon.Controls.Common.Internal;

namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	///     Specifies the camera series that is associated with a device.
	/// </summary>
	public enum CameraSeries
	{
		/// <summary>
		///Unknown or undetermined camera series
		/// </summary>
		[Description("other")]
		[EnumImageResourceKey("DefaultCamera")]
		Other,

		/// <summary>
		///Emulators that are added as camera
		/// </summary>
		[Description("em")]
		[EnumImageResourceKey("DefaultCamera")]
		Emulator,

		/// <summary>
		///GigE A1xx 
		/// </summary>
		[Description("a1")]
		[EnumImageResourceKey("a100")]
		A100,

		/// <summary>
		///GigE a6xx
		/// </summary>
		[Description("a6")]
		[EnumImageResourceKey("a600")]
		A600,

		/// <summary>
		///GigE aceÂ®
		/// </summary>
		[Description("ac")]
		[EnumImageResourceKey("ace")]
		Ace,

		/// <summary>
		///GigE aviatorÂ®
		/// </summary>
		[Description("av")]
		[EnumImageResourceKey("aviator")]
		Aviator,

		/// <summary>
		///USB dart
		/// </summary>
		[Description("da")]
		[EnumImageResourceKey("dart")]
		Dart,

		/// <summary>
		///GigE PILOT
		/// </summary>
		[Description("pi")]
		[EnumImageResourceKey("pilot")]
		Pilot,

		/// <summary>
		///GigE scoutâ„¢
		/// </summary>
		[Description("sc")]
		[EnumImageResourceKey("scout")]
		Scout,

		/// <summary>
		///Camera Link racer
		/// </summary>
		[Description("ra")]
		[EnumImageResourceKey("racer")]
		Racer,

		/// <summary>
		///Camera Link runner
		/// </summary>
		[Description("ru")]
		[EnumImageResourceKey("runner")]
		Runner,

		/// <summary>
		///Camera Link sprint
		/// </summary>
		[Description("sp")]
		[EnumImageResourceKey("sprint")]
		Sprint
	}
}
