using System;

namespace Basler.Pylon.Controls.Common.Internal
{
	/// <summary>
	/// Shows the targets that code is implicitly used on.
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default equals Itself, value 1. C# allows this reference to a member declared later.
		/// </summary>
		Default = Itself,
		Itself = 1,
		Members = 2,
		WithMembers = Itself | Members
	}
}
