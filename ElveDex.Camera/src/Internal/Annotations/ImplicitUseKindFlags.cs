/*
 * Flags for how a member is used implicitly; Default combines the first three.
 */
using System;

namespace ElveDex.Camera.Internal.Annotations
{
	[Flags]
	public enum ImplicitUseKindFlags
	{
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

		Access = 1, Assign = 2,

		InstantiatedWithFixedConstructorSignature = 4,

		InstantiatedNoFixedConstructorSignature = 8
	}
}
