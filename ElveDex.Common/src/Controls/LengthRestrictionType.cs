/*
 * Chooses whether a length restriction is a lower or an upper bound.
 */
namespace ElveDex.Common.Controls
{
    public enum LengthRestrictionType
    {
        Minimum,
        Maximum
    }
}
