namespace Basler.Pylon.Controls.Common.ParameterPropertyEnums
{
	/// <summary>
	/// Enumeration of types of parameters.
	/// </summary>
	public enum ParameterType
	{
		/// <summary>
		/// Parameter contains an int value.
		/// </summary>
		Integer = 0,

		/// <summary>
		/// Parameter contains a bool value.
		/// </summary>
		Boolean,

		/// <summary>
		/// Parameter contains a float value.
		/// </summary>
		Float,

		/// <summary>
		/// An action parameter.
		/// </summary>
		Command,

		/// <summary>
		/// Parameter is a string type.
		/// </summary>
		StringNode,

		/// <summary>Same as <see cref="StringNode"/>.</summary>
		String = StringNode,

		/// <summary>
		/// Parameter contains a list of values.
		/// </summary>
		Enumeration,

		/// <summary>
		/// Parameter with unknown type.
		/// </summary>
		Unknown
	}
}
