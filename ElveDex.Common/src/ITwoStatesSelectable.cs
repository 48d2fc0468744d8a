/*
 * Primary and secondary selection flags, plus whether selection is allowed.
 */
namespace ElveDex.Common
{
    public interface ITwoStatesSelectable
    {
        bool IsPrimarySelection { get; set; }
        bool IsSecondarySelection { get; set; }
        bool CanBeSelected { get; set; }
    }
}
