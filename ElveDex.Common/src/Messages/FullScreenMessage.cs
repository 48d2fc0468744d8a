/*
 * Catel message type carrying a DockableViewModelBase as its data.
 */
using Catel.Messaging;

using ElveDex.Common.ViewModels;

namespace ElveDex.Common.Messages
{
  public class FullScreenMessage : MessageBase<FullScreenMessage, DockableViewModelBase>
  {
  }
}
