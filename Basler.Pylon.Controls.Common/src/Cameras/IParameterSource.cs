using System;

namespace Basler.Pylon.Controls.Common.Cameras
{
	/// <summary>
	/// Parameter source interface
	/// </summary>
	public interface IParameterSource
	{
		/// <summary>
		/// Gets or sets the parameter
		/// </summary>
		IParameter Parameter { get; set; }

		/// <summary>
		/// Occurs when parameter property changed
		/// </summary>
		event EventHandler<ParameterEventArgs> ParameterChanged;
	}
}
