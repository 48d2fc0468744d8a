/*
 * An immutable record of a video's pixel size, thumbnail and duration, all fixed at construction.
 * Duration is null when the length is unknown, and VideoItemDurationConverter then shows "--:--".
 */
using Catel;
using Catel.Data;
using System;
using System.Windows.Media.Imaging;

namespace ElveDex.VideoPlayer.UI.Models
{
	public class VideoInfoModel : ModelBase
	{
		public VideoInfoModel (int width, int height, TimeSpan? duration, BitmapSource thumbnail)
		{
			Width = width;
			Height = height;
			Thumbnail = thumbnail;
			Duration = duration;
		}

		public int Width
		{
			get;
		}

		public int Height
		{
			get;
		}

		public BitmapSource Thumbnail
		{
			get;
		}

		public TimeSpan? Duration
		{
			get;
		}
	}
}
