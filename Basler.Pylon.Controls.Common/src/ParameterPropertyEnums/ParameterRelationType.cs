namespace Basler.Pylon.Controls.Common.ParameterPropertyEnums
{
	// The order of enumeration members is important because it determines the order of sorting.
	// Do not modify if not needed!
	/// <summary>
	/// Enumeration of relation types between a parameter and camera.
	/// </summary>
	public enum ParameterRelationType
	{
		/// <summary>
		/// The node of the parameter in GenApi is not supported by pylon .NET API.
		/// </summary>
		Unsupported = -1,
		/// <summary>
		/// The parameter itself is not a category or driver.
		/// </summary>
		Leaf = 0,
		/// <summary>
		/// The parameter is a category.
		/// </summary>
		Category,
		/// <summary>
		/// The parameter has a related parameter.
		/// </summary>
		Selector,
		/// <summary>Same as <see cref="Category"/>.</summary>
		ParentChild = Category,
		/// <summary>Same as <see cref="Selector"/>.</summary>
		ConnectedTo = Selector
	}
}
