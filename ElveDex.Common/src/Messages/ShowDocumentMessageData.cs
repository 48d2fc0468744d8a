/*
 * Plain settable pair of a dockable view model and an Activate flag.
 */
using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
  public class ShowDocumentMessageData
  {
    public bool Activate { get; set; }

    public DockableViewModelBase ViewModel { get; set; }
  }
}
