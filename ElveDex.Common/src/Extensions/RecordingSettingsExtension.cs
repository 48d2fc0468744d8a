/*
 * Helpers over RecordingSettings: they fill in the default options, build names from the Format
 * template, choose an unused output path, and convert the split and free-space thresholds to
 * bytes. GetRecordingFile advances InitialCounterValue for each name it tries and always sets
 * settingChanged to true. The byte helpers depend on FileSizeUnitsExtension and throw for any unit
 * it does not handle.
 */
namespace ElveDex.Common.Extensions
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;
	using System.IO;
	using Models;
	using Services.Settings;
	using VideoRecording;

	public static class RecordingSettingsExtension
	{
		public static void LoadDefaultValues(this RecordingSettings settings, ISettingsService settingsService)
		{
			Contract.Requires(settingsService != null);

			settings.FileType = VideoFileType.Avi;
			settings.VideoCodec = (VideoCodec)MediaCodec.VideoCodecMicrosoftVideo1;
			settings.Bitrate = 2048;
			settings.FrameRate = 25;
			settings.SplitFile = false;
			settings.SplitSize = 700;
			settings.SplitSizeUnits = FileSizeUnits.Megabyte;
			settings.WarnFreeSpace = 250;
			settings.WarnFreeSpaceUnits = FileSizeUnits.Megabyte;
			settings.StopRecordFreeSpace = 100;
			settings.StopRecordFreeSpaceUnits = FileSizeUnits.Megabyte;
			settings.FreezePreviewWhileRecording = false;
			settings.LimitRecordingTime = false;
			settings.RecordingTime = TimeSpan.Zero;
			settings.FilePath = DocumentHelper.GetAbsolutePath(settingsService.GetSetting<string>("VideoDirectoryPath"));
			// GetRecordingName fills the placeholders, so with these defaults the first name is
			// Video, an underscore, a 14-digit timestamp, then _1.
			settings.Format = "{Prefix}_{DateTime:yyyyMMddHHmmss}_{Counter}";
			settings.Prefix = "Video";
			settings.InitialCounterValue = 1;
		}

		public static string GetRecordingName(this RecordingSettings settings)
		{
			return GetRecordingName(settings.Format, settings.Prefix, settings.InitialCounterValue);
		}

		public static string GetRecordingFile(this RecordingSettings settings, out bool settingChanged)
		{
			Contract.Requires(settings != null);
			Contract.Ensures(!string.IsNullOrEmpty(Contract.Result<string>()));

			// The enum name is lower-cased, so Avi becomes .avi.
			var extension = "." + settings.FileType.ToString().ToLower();

			var fileName = GetRecordingName(settings);
			// The counter advances even when the first path is free, so the next call starts one
			// higher.
			settings.InitialCounterValue++;
			settingChanged = true;

			// Path.ChangeExtension replaces any text after the last dot in the filled name.
			var name = Path.ChangeExtension(fileName, extension);

			var path = Path.Combine(settings.FilePath, name);

			// Each retry takes the next counter. If a retried name equals the first name, ignoring
			// case, the method throws FormatException instead of testing the same path again.
			while (File.Exists(path))
			{
				var newName = GetRecordingName(settings);
				settings.InitialCounterValue++;
				if (newName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
				{
					throw new FormatException("Counter should be used in the recording file name format.");
				}

				name = Path.ChangeExtension(newName, extension);
				path = Path.Combine(settings.FilePath, name);
			}

			return path;
		}

		/// <summary>
		/// DateTime.Now is read on every call, so names built on either side of a time boundary can
		/// differ even with the same counter.
		/// </summary>
		public static string GetRecordingName(string format, string prefix, int initialCounterValue)
		{
			var template = new Dictionary<string, object>
							{ { "Prefix", prefix }, { "DateTime", DateTime.Now }, { "Counter", initialCounterValue } };

			return StringHelper.FillTemplate(format, template);
		}

		public static long GetSplitSizeBytes(this RecordingSettings settings)
		{
			var multiplier = settings.SplitSizeUnits.GetMultiplier();

			// Casting to long before multiplying keeps large sizes exact: 700 MB gives 734003200,
			// and 3 GB gives 3221225472.
			return (long)settings.SplitSize * multiplier;
		}

		public static long GetWarnFreeSpaceBytes(this RecordingSettings settings)
		{
			var multiplier = settings.WarnFreeSpaceUnits.GetMultiplier();

			return (long)settings.WarnFreeSpace * multiplier;
		}

		public static long GetStopRecordFreeSpaceBytes(this RecordingSettings settings)
		{
			var multiplier = settings.StopRecordFreeSpaceUnits.GetMultiplier();

			return (long)settings.StopRecordFreeSpace * multiplier;
		}
	}
}
