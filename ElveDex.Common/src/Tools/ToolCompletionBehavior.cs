/*
 * Tells what happens when a tool completes. Both "Unchecked" names are aliases of ResetToDefault.
 */
namespace ElveDex.Common.Tools
{
  public enum ToolCompletionBehavior
  {
    Preserve,
    ResetToDefault,
    ShouldBeUnchecked = ResetToDefault,
    MustBeUnchecked = ResetToDefault
  }
}
