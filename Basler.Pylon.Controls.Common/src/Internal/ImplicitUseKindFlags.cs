using System;

namespace Basler.Pylon.Controls.Common.Internal{
	/// <summary>
	/// Shows the kind of resource that is used implicitly.
	/// </summary>
	[Flags]
	public enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default is 1 | 2 | 4 = 7. It leaves out InstantiatedNoFixedConstructorSignature, which
		/// is 8.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access = 1,
		Assign = 2,
		InstantiatedWithFixedConstructorSignature = 4,
		InstantiatedNoFixedConstructorSignature = 8
	}
}
