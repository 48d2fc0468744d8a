/*
 * Catel message type whose data is a single bool value.
 */
using Catel.Messaging;

namespace ElveDex.Common.Messages
{
  public class HistogramVisibleChangedMessage : MessageBase<HistogramVisibleChangedMessage, bool>
  {
  }
}
