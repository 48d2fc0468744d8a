/*
 * Lets an object be told whether it is currently visible.
 */
namespace ElveDex.Common.ViewModels
{
    public interface IVisibilityAware
    {
        void SetVisibility(bool isVisible);
    }
}
