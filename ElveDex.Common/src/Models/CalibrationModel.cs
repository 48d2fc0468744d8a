using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Catel.Data;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Represents a calibration.
	/// </summary>
	/// <remarks>
	/// <see cref="SavableModelBase{T}"/> instead of <see cref="ModelBase"/>.
	/// </remarks>
	[Serializable]
	[DebuggerDisplay("Name={Name}, Unit={Unit}, Coefficient={Coefficient}")]
	public class CalibrationModel : SavableModelBase<CalibrationModel>, ICloneable
	{
		#region Properties

			/// <summary>
			/// Gets or sets the Id property.
			/// </summary>
			public Guid Id
			{
				get { return GetValue<Guid>(IdProperty); }
				set { SetValue(IdProperty, value); }
			}

			/// <summary>
			/// Register the Id property so it is known in the class.
			/// </summary>
			public static readonly PropertyData IdProperty = RegisterProperty("Id", typeof(Guid), Guid.Empty);

			/// <summary>
			/// Gets or sets the Name property.
			/// </summary>
			public string Name
			{
				get { return GetValue<string>(NameProperty); }
				set { SetValue(NameProperty, value); }
			}

			/// <summary>
			/// Register the Name property so it is known in the class.
			/// </summary>
			public static readonly PropertyData NameProperty = RegisterProperty("Name", typeof(string), string.Empty);

			/// <summary>
			/// Gets or sets the Unit property.
			/// </summary>
			public LengthUnit Unit
			{
				get { return GetValue<LengthUnit>(UnitProperty); }
				set { SetValue(UnitProperty, value); }
			}

			/// <summary>
			/// Register the Unit property so it is known in the class.
			/// </summary>
			public static readonly PropertyData UnitProperty = RegisterProperty("Unit", typeof(LengthUnit), LengthUnit.Pixel);

			/// <summary>
			/// Gets or sets the Coefficient property.
			/// </summary>
			public double Coefficient
			{
				get { return GetValue<double>(CoefficientProperty); }
				set { SetValue(CoefficientProperty, value); }
			}

			/// <summary>
			/// Register the Coefficient property so it is known in the class.
			/// </summary>
			public static readonly PropertyData CoefficientProperty = RegisterProperty("Coefficient", typeof(double), 1d);

		#endregion

		#region Constructors
			/// <summary>
			/// Initializes a new object that is ready to be used.
			/// </summary>
			public CalibrationModel()
			{ }

			/// <summary>
			/// Initializes a new object based on <see cref="SerializationInfo"/>.
			/// </summary>
			/// <param name="info">The <see cref="SerializationInfo"/>.</param>
			/// <param name="context">The <see cref="StreamingContext"/>.</param>
			public CalibrationModel(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{}
		#endregion

		#region Methods
			/// <summary>
			/// Creates a new object that is a copy of the current instance.
			/// </summary>
			/// <returns>A new object that is a copy of this instance.</returns>
			public object Clone()
			{
				// Copies the four values only; a clone has the same Id and so equals the original.
				return new CalibrationModel
				{
					Id = Id,
					Name = Name,
					Unit = Unit,
					Coefficient = Coefficient
				};
			}

			/// <summary>
			/// Determines whether the specified object is equal to the current object.
			/// </summary>
			/// <param name="obj">The object to compare with the current object.</param>
			/// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
			public override bool Equals(object obj)
			{
				var model = obj as CalibrationModel;

				// Identity is the Id alone; name, unit and coefficient changes do not affect
				// equality.
				return model != null && model.Id == Id;
			}

			/// <summary>
			/// Serves as a hash function for a particular type.
			/// </summary>
			/// <returns>A hash code for the current <see cref="CalibrationModel"/>.</returns>
			public override int GetHashCode()
			{
				// Hashes Id only, consistent with Equals; changing Id while stored in a hash set
				// loses the entry.
				return Id.GetHashCode();
			}
			#endregion
	}
}
