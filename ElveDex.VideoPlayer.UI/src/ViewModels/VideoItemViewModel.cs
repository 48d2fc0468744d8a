/*
 * Represents one video file in a list and lazily loads its metadata. The first read of VideoInfo
 * starts ReadVideoInfoAsync, which opens the file in a muted MediaPlayer. It waits up to one
 * second for MediaOpened, reads the size and duration, and renders a thumbnail. Each failed
 * attempt waits one second before retrying, up to five attempts in total.
 */
using Catel;
using Catel.Logging;
using Catel.MVVM;
using ElveDex.VideoPlayer.UI.Models;
using Nito.AsyncEx;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.VideoPlayer.UI.ViewModels
{
	public class VideoItemViewModel : ViewModelBase
	{
		/// <summary>
		/// Longest side of the thumbnail, in pixels.
		/// </summary>
		public const int MaxImageSize = 300;

		private static readonly ILog Log = LogManager.GetCurrentClassLogger();

		private readonly string path;

		private INotifyTaskCompletion<VideoInfoModel> videoInfo;

		public VideoItemViewModel (string path)
		{
			this.path = path;
		}

		public INotifyTaskCompletion<VideoInfoModel> VideoInfo
		{
			get
			{
				// Loading starts only on the first read, such as a binding, and every later read
				// returns the same task wrapper.
				if (videoInfo == null)
				{
					videoInfo = NotifyTaskCompletion.Create (ReadVideoInfoAsync);
				}

				return videoInfo;
			}
		}

		public string FileName
		{
			get
			{
				return System.IO.Path.GetFileName (path);
			}
		}

		public string Path
		{
			get
			{
				return path;
			}
		}

		private static BitmapSource GetThumbnail (MediaPlayer player)
		{
			int width, height;
			// Width 1920 and height 1080 give a ratio of about 1.78, so the thumbnail is 300x168;
			// a 1080x1920 video gives 168x300.
			double aspectRatio = ((double)player.NaturalVideoWidth / (double)player.NaturalVideoHeight);

			if (aspectRatio >= 1.0)
			{
				width = MaxImageSize;
				height = (int)(MaxImageSize / aspectRatio);
			}
			else
			{
				width = (int)(MaxImageSize * aspectRatio);
				height = MaxImageSize;
			}

			RenderTargetBitmap rtb = new RenderTargetBitmap (width, height, 96, 96, PixelFormats.Pbgra32);
			DrawingVisual visual = new DrawingVisual ();

			using (DrawingContext dc = visual.RenderOpen ())
			{
				dc.DrawVideo (player, new Rect (0, 0, width, height));
			}

			rtb.Render (visual);
			// Freezing makes the bitmap readable from other threads and independent of the player
			// that is closed afterwards.
			rtb.Freeze ();

			return rtb;
		}

		private async Task<VideoInfoModel> ReadVideoInfoAsync ()
		{
			int tries = 5;

			for (;;)
			{
				MediaPlayer player = new MediaPlayer { IsMuted = true, ScrubbingEnabled = true };

				try
				{
					TaskCompletionSource tcs;
					tcs = new TaskCompletionSource ();
					player.MediaOpened += (s, e) => tcs.TrySetResult ();
					player.MediaFailed += (s, e) => tcs.TrySetException (e.ErrorException);

					// The path must be absolute, or the Uri constructor throws. That exception is
					// caught like any other failure and counts as one attempt.
					player.Open (new Uri (path, UriKind.Absolute));

					player.Pause ();
					player.Position = TimeSpan.Zero;

					// A timeout or MediaFailed raises here and counts as a failed attempt.
					await tcs.Task.WithTimeout (TimeSpan.FromSeconds (1));

					int width = player.NaturalVideoWidth;
					int height = player.NaturalVideoHeight;

					TimeSpan? duration = (player.NaturalDuration.HasTimeSpan ? player.NaturalDuration.TimeSpan : (TimeSpan?)null);
					BitmapSource thumbnail = GetThumbnail (player);

					return new VideoInfoModel (width, height, duration, thumbnail);
				}
				catch (Exception ex)
				{
					--tries;

					if (tries > 0)
					{
						await TaskEx.Delay (1000);
					}
					else
					{
						Log.Warning (ex, "Failed to create thumbnail for file \"{0}\". Reason: \"{1}\"", Path, ex.Message);
						// After the fifth failure the exception is logged and rethrown, so the
						// VideoInfo task ends faulted.
						throw;
					}
				}
				finally
				{
					// Runs after every attempt, including a successful one, so no player stays
					// open.
					player.Close ();
				}
			}
		}
	}
}
