/*
 * Catel message type whose data is a single string value.
 */
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
  public class ShowHelpMessage : MessageBase<ShowHelpMessage, string>
  {
  }
}
