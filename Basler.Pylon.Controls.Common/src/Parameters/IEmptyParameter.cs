using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

namespace Basler.Pylon.Controls.Common.Parameters
{
	/// <summary>
	/// Empty parameter interface. It is used when camera is not connected or disconnected.
	/// </summary>
	public interface IEmptyParameter : IParameter
	{
		/// <summary>
		/// Gets the parameter type of current parameter.
		/// </summary>
		ParameterType ParameterType { get; }

		/// <summary>
		/// Gets the value representation of current parameter.
		/// </summary>
		ParameterValueRepresentation ValueRepresentation { get; }
	}
}
