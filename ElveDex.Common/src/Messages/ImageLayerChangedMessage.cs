/*
 * Catel message type whose data is a WPF WriteableBitmap.
 */
using System.Windows.Media.Imaging;

using Catel.Messaging;

namespace ElveDex.Common.Messages
{
  public class ImageLayerChangedMessage : MessageBase<ImageLayerChangedMessage, WriteableBitmap> { }
}
