using System.ComponentModel;

namespace Basler.Pylon.Controls.Common.ParameterPropertyEnums
{
	// The order of enumeration members is important because it determines the order
	// of sorting. Do not modify if not needed!
	/// <summary>
	/// Specifies the visibility level of a camera parameter.
	/// </summary>
	public enum ParameterVisibility
	{
		/// <summary>
		/// Specifies the visibility level as beginner.
		/// </summary>
		[Description("Beginner")]
		Beginner = 0,

		/// <summary>
		/// Specifies the visibility level as expert.
		/// </summary>
		[Description("Expert")]
		Expert = 1,

		/// <summary>
		/// Specifies the visibility level as guru.
		/// </summary>
		[Description("Guru")]
		Guru = 2,

		/// <summary>
		/// Specifies the visibility level as invisible.
		/// </summary>
		[Description("Invisible")]
		[Browsable(false)]
		Invisible = 3,

		/// <summary>
		/// Specifies the visibility level as undefined.
		/// </summary>
		[Description("Undefined")]
		[Browsable(false)]
		Undefined = 4,
	}

	/// <summary>
	/// Contains strings that reflect the visibility of a parameter.
	/// </summary>
	static class ParameterVisibilityStrings
	{
		///<summary>
		/// Beginner: The parameter is visible to all users.
		///</summary>
		public const string Beginner = "Beginner";

		///<summary>
		/// Expert: The parameter is visible to users with the expert or higher visibility setting.
		///</summary>
		public const string Expert = "Expert";

		///<summary>
		/// Guru: The parameter is visible to users with the guru or higher visibility setting.
		///</summary>
		public const string Guru = "Guru";

		///<summary>
		/// Invisible: The parameter is hidden from all users.
		///</summary>
		public const string Invisible = "Invisible";

		///<summary>
		/// Undefined: The parameter visibility is in an undefined state.
		///</summary>
		public const string Undefined = "Undefined";
	}
}
