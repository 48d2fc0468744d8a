/*
 * Catel message type carrying a CalibrationModel instance as its data.
 */
using ElveDex.Common.Models;

using Catel.Messaging;

namespace ElveDex.Common.Messages
{
  public class NewCalibrationMessage : MessageBase<NewCalibrationMessage, CalibrationModel>
  {
  }
}
