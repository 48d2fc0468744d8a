namespace ElveDex.VideoPlayer.UI.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Windows;
	using Catel.Logging;
	using Catel.MVVM;
	using Catel.Services;
	using Common.Controls;
	using global::ElveDex.Common.Services;
	using MediaToolkit;
	using MediaToolkit.Model;
	using Microsoft.VisualBasic.FileIO;
	using Microsoft.WindowsAPICodePack.Shell;
	using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
	using Size = System.Windows.Size;

	/// <summary>
	/// A data structure displayed in the info pane that describes a video file (or a container of one or many video streams).
	/// </summary>
	public class VideoInfoViewModel
		: ViewModelBase
	{
		#region Fields

		private static readonly ILog Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The FOURCC table is read from the embedded CSV once, on first use, and shared by all
		/// instances.
		/// </summary>
		private static readonly Lazy<Dictionary<string, string>> FourCCMap = new Lazy<Dictionary<string, string>>(InitFourCC);

		private readonly ILanguageService languageService;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="VideoInfoViewModel"/> class.
		/// </summary>
		/// <param name="player">Video player associated with the video file.</param>
		/// <param name="languageService">ILanguageService instance</param>
		public VideoInfoViewModel(VideoPlayerViewModel player, ILanguageService languageService)
		{
			this.languageService = languageService;

			FileName = Path.GetFileName(player.Path);
			Location = Path.GetDirectoryName(player.Path);

		    // Major version 6 and above reads metadata from the shell property system; older
		    // systems read it through MediaToolkit.
		    if (Environment.OSVersion.Version.Major >= 6)
		    {
		        InitVistaOrLater(player.Path);            
		    }
		    else
		    {
		        InitWinXp(player.Path);
		    }
		}

		#endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoInfoViewModel"/> class.
        /// </summary>
        /// <param name="path">Path to the image.</param>
        /// <param name="languageService">ILanguageService instance</param>
        public VideoInfoViewModel(string path, ILanguageService languageService)
        {
            this.languageService = languageService;

            FileName = Path.GetFileName(path);
            Location = Path.GetDirectoryName(path);

            if (Environment.OSVersion.Version.Major >= 6)
            {
                InitVistaOrLater(path);
            }
            else
            {
                InitWinXp(path);
            }
        }

        #region Properties

        /// <summary>Gets the file name.</summary>
        public string FileName
		{
			get;
			private set;
		}

		/// <summary>Gets the path to the folder containing the file.</summary>
		public string Location
		{
			get;
			private set;
		}

		/// <summary>Gets the size in bytes.</summary>
		public long FileSize
		{
			get;
			private set;
		}

		/// <summary>Gets the duration of the video.</summary>
		public TimeSpan? Duration
		{
			get;
			private set;
		}

		/// <summary>Gets the frame rate in frames per second.</summary>
		public double? FrameRate
		{
			get;
			private set;
		}

		/// <summary>Gets the bit rate in kb/s.</summary>
		public int? BitRate
		{
			get;
			private set;
		}

		/// <summary>Gets the frame size in pixels.</summary>
		public Size? Resolution
		{
			get;
			private set;
		}

		/// <summary>Gets the FourCC code of the video CODEC that is used to encode and decode the video stream.</summary>
		public string Codec
		{
			get;
			private set;
		}

		/// <summary>Gets the date and time the file was created.</summary>
		public DateTime? Created
		{
			get;
			private set;
		}

		/// <summary>Gets the date and time the file was last written.</summary>
		public DateTime? LastModified
		{
			get;
			private set;
		}

		#endregion

		#region Methods

		private static Dictionary<string, string> InitFourCC()
		{
			// FourCC lookups ignore case, so "xvid" and "XVID" find the same codec.
			var fourccMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElveDex.VideoPlayer.UI.Resources.FOURCC.csv"))
			using (var parser = new TextFieldParser(stream, Encoding.UTF8))
			{
				parser.Delimiters = new[] { ";" };
				parser.TextFieldType = FieldType.Delimited;

				while (!parser.EndOfData)
				{
					var row = parser.ReadFields();
					// Each row is "code;name". When a code appears more than once, the later row
					// wins. A row with only one field throws IndexOutOfRangeException.
					if (row != null) { fourccMap[row[0]] = row[1]; }
				}
			}

			return fourccMap;
		}

		private void InitVistaOrLater(string path)
		{
			// A missing file leaves every property except FileName and Location null or zero.
			if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) { return; }

			var fileInfo = new FileInfo(path);
			FileSize = fileInfo.Length;
			Created = fileInfo.CreationTime;
			LastModified = fileInfo.LastWriteTime;

			try
			{
				using (var shell = ShellObject.FromParsingName(path))
				{
					// The shell duration is in 100-nanosecond units; dividing by 10,000 gives
					// milliseconds, so 50,000,000 becomes 5000 ms.
					var duration = shell.Properties.System.Media.Duration.Value / 10_000UL;
					Duration = duration.HasValue ? TimeSpan.FromMilliseconds((double)duration.Value) : (TimeSpan?)null;

					// The shell frame rate is in frames per 1000 seconds, so 29970 becomes 29.97
					// fps.
					FrameRate = (double?)shell.Properties.System.Video.FrameRate.Value / 1000.0;
					// The shell gives bits per second; integer division gives kb/s, so 1,500,000
					// becomes 1500.
					BitRate = (int?)shell.Properties.System.Video.EncodingBitrate.Value / 1000;

					var width = (int?)shell.Properties.System.Video.FrameWidth.Value;
					var height = (int?)shell.Properties.System.Video.FrameHeight.Value;
					// Resolution is set only when both width and height are known.
					if (width.HasValue && height.HasValue) { Resolution = new Size(width.Value, height.Value); }

					// The FourCC is read from the file inside the same try, so a bad file only
					// logs a warning and leaves the rest of the values null.
					Codec = GetCodecFromFourCC(shell.Properties.System.Video.FourCC.Value);
				}
			}
			catch (Exception ex)
			{
				Log.WarningWithData(ex, $"Failed to decode metadata of file \"{path}\".");
			}
		}

		private string GetCodecFromFourCC(uint? fourccValue)
		{
		    if (fourccValue.HasValue)
		    {
                // BitConverter uses machine byte order, which on x86 is little-endian, so the low
                // byte becomes the first character of the code.
                var fourcc = BitConverter.GetBytes(fourccValue.Value);
                var fourccString = Encoding.ASCII.GetString(fourcc);

                string codec;
                // The table's codes are read trimmed, so a code padded with spaces ("DIB ") is
                // looked up without them.
                if (!FourCCMap.Value.TryGetValue(fourccString.TrimEnd(' '), out codec)) { codec = this.languageService.GetString<VideoInfoViewModel>("Unknown"); }
                // The display form is "name (code / 0x########)", for example "Unknown (abcd /
                // 0x64636261)".
                codec += $" ({fourccString} / 0x{fourccValue.Value:X8})";

                return codec;
            }
		    return null;
		}

		private void InitWinXp(string path)
		{
		    // LastModified is not read on this path and stays null.
		    if (string.IsNullOrWhiteSpace(path) || !File.Exists(path)) { return; }

		    var fileInfo = new FileInfo(path);
		    FileSize = fileInfo.Length;
		    Created = fileInfo.CreationTime;

		    try
		    {
		        var media = new MediaFile { Filename = path };

		        using (var engine = new Engine())
		        {
		            engine.GetMetadata(media);
		        }

		        Duration = media.Metadata.Duration;
		        FrameRate = media.Metadata.VideoData.Fps;
		        BitRate = media.Metadata.VideoData.BitRateKbs;
		        Codec = media.Metadata.VideoData.Format;

		        // FrameSize looks like "640x480" and is split at the first 'x' only. Without an
		        // 'x', index 1 throws and the catch logs it.
		        var frameSizeArray = media.Metadata.VideoData.FrameSize?.Split(new char[] { 'x' }, 2).Select(Convert.ToDouble).ToArray();
		        if (frameSizeArray != null)
		        {
		            Resolution = new Size(frameSizeArray[0], frameSizeArray[1]);
		        }
            }
		    catch (Exception ex)
		    {
		        Log.WarningWithData(ex, $"Failed to decode metadata of file \"{path}\".");
		    }
        }

        #endregion
    }
}
