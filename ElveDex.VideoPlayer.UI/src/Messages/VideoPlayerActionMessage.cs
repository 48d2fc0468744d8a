/*
 * A Catel message whose payload is a VideoPlayerAction.
 */
using Catel.Messaging;
using ElveDex.VideoPlayer.UI.Models;

namespace ElveDex.VideoPlayer.UI.Messages
{
	public class VideoPlayerActionMessage : MessageBase<VideoPlayerActionMessage, VideoPlayerAction>
	{}
}
