namespace Basler.Pylon.Controls.Common.ParameterPropertyEnums
{
	// The order of enumeration members is important because it determines the order of sorting.
	// Do not modify if not needed!
	/// <summary>
	/// Specifies the access of a parameter.
	/// </summary>
	public enum ParameterAccessMode
	{
		/// <summary>
		/// Not Implemented: The parameter isn't supported.
		/// </summary>
		NotImplemented = 0,
		/// <summary>
		/// Not Available: The parameter isn't accessible. Retry later.
		/// </summary>
		NotAvailable = 1,
		/// <summary>
		/// Write Only: The parameter can be written only.
		/// </summary>
		WriteOnly = 2,
		/// <summary>
		/// Read Only: The parameter can be read only.
		/// </summary>
		ReadOnly = 3,
		/// <summary>
		/// Read/Write: The parameter can be read and written.
		/// </summary>
		ReadWrite = 4,
		/// <summary>
		/// Undefined: The parameter is in an undefined state.
		/// </summary>
		Undefined = 5,
		/// <summary>
		/// Invisible: The parameter is hidden.
		/// </summary>
		Invisible = 6,
	}

	/// <summary>
	/// Contains strings that reflect the access of a parameter.
	/// </summary>
	static class ParameterAccessModeStrings
	{
		///<summary>
		/// Not Implemented: The parameter isn't supported.
		///</summary>
		public const string NotImplemented = "NI";

		///<summary>
		/// Not Available: The parameter isn't accessible. Retry later.
		///</summary>
		public const string NotAvailable = "NA";

		///<summary>
		/// Read Only: The parameter can be read only.
		///</summary>
		public const string ReadOnly = "RO";

		///<summary>
		/// Read/Write: The parameter can be read and written.
		///</summary>
		public const string ReadWrite = "RW";

		///<summary>
		/// Write Only: The parameter can be written only.
		///</summary>
		public const string WriteOnly = "WO";

		///<summary>
		/// Undefined: The parameter is in an undefined state.
		///</summary>
		public const string Undefined = "_UndefinedAccesMode";
	}
}
