namespace Basler.Pylon.Controls.Common.Cameras {
	/// <summary>
	/// Camera property
	/// </summary>
	public interface IProperty {
		/// <summary>
		/// Gets the property name
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the property name in current culture info.
		/// </summary>
		string LocalizedName { get; }

		/// <summary>
		/// Gets the property value in current culture info.
		/// </summary>
		string Value { get; }
	}
}
