namespace Basler.Pylon.Controls.Common.ParameterPropertyEnums
{
	/// <summary>
	/// Contains different types of parameter value representations.
	/// </summary>
	public enum ParameterValueRepresentation
	{
		/// <summary>
		/// Undefined: The value representation is in an undefined state.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Linear: The value representation is linear.
		/// </summary>
		Linear,

		/// <summary>
		/// Logarithmic: The value representation is logarithmic.
		/// </summary>
		Logarithmic,

		/// <summary>
		/// Boolean: The value representation is boolean.
		/// </summary>
		Boolean,

		/// <summary>
		/// PureNumber: The value representation is a PureNumber.
		/// </summary>
		PureNumber,

		/// <summary>
		/// HexNumber: The value representation is a HexNumber.
		/// </summary>
		HexNumber,

		/// <summary>Same as <see cref="Undefined"/>.</summary>
		Default = Undefined,

		/// <summary>Same as <see cref="Undefined"/>.</summary>
		Unknown = Undefined
	}

	/// <summary>
	/// Contains strings that reflect the type of a type of value representation.
	/// </summary>
	static class ParameterValueRepresentationStrings
	{
		///<summary>
		/// Linear: The value representation is linear.
		///</summary>
		public const string Linear = "Linear";

		///<summary>
		/// Logarithmic: The value representation is logarithmic.
		///</summary>
		public const string Logarithmic = "Logarithmic";

		///<summary>
		/// Boolean: The value representation is boolean.
		///</summary>
		public const string Boolean = "Boolean";

		///<summary>
		/// PureNumber: The value representation is a PureNumber.
		///</summary>
		public const string PureNumber = "PureNumber";

		///<summary>
		/// HexNumber: The value representation is a HexNumber.
		///</summary>
		public const string HexNumber = "HexNumber";

		///<summary>
		/// Undefined: The value representation is in an undefined state.
		///</summary>
		public const string Undefined = "_UndefinedRepresentation";
	}
}
