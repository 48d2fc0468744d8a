/*
 * Flags choosing whether implicit use covers the item, its members, or both.
 */
using System;

namespace ElveDex.Camera.Internal.Annotations
{
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		Default = Itself,
		Itself = 1,
		Members = 2,
		WithMembers = Itself | Members
	}
}
