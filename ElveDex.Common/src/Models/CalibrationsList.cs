using System;
using System.Collections.Generic;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Represents a list of calibrations.
	/// </summary>
	public class CalibrationsList : List<CalibrationModel>
	{
		#region Constructors

		/// <summary>
		/// Special <see cref="CalibrationModel"/> used for when no calibration is selected.
		/// </summary>
		public static readonly CalibrationModel NoneCalibration = new CalibrationModel
			{
				Coefficient = 1,
				Id = Guid.Parse("7c427900-5a8d-40d1-afef-6358ef392478"),
				Name = "None",
				Unit = LengthUnit.Pixel
			};
		#endregion
	}
}
