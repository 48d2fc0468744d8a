/*
 * Plain settings bag for video recording that XmlSerializer stores as XML attributes, with
 * RecordingTime stored through a string twin.
 */
using System;
using System.Xml.Serialization;
using ElveDex.VideoRecording;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Recording Settings used by the Barstackoffice Video Recording View and by the Set Up Recording Popup.
	/// </summary>
	[Serializable]
	public class RecordingSettings
	{
		#region Properties

			[XmlAttribute]
			public VideoFileType FileType { get; set; }

			[XmlAttribute]
			public VideoCodec VideoCodec { get; set; }

			[XmlAttribute]
			public int Bitrate { get; set; }

			[XmlAttribute]
			public float FrameRate { get; set; }

			[XmlAttribute]
			public bool SplitFile { get; set; }

			[XmlAttribute]
			public int SplitSize { get; set; }

			[XmlAttribute]
			public FileSizeUnits SplitSizeUnits { get; set; }

			[XmlAttribute]
			public int WarnFreeSpace { get; set; }

			[XmlAttribute]
			public FileSizeUnits WarnFreeSpaceUnits { get; set; }

			[XmlAttribute]
			public int StopRecordFreeSpace { get; set; }

			[XmlAttribute]
			public FileSizeUnits StopRecordFreeSpaceUnits { get; set; }

			[XmlAttribute]
			public bool FreezePreviewWhileRecording { get; set; }

			[XmlAttribute]
			public bool LimitRecordingTime { get; set; }

			/// <summary>
			/// Kept out of XML, because RecordingTimeString below stores and restores this value.
			/// </summary>
			[XmlIgnore]
			public TimeSpan RecordingTime { get; set; }

			[XmlAttribute]
			public string RecordingTimeString
			{
				// TimeSpan.ToString() gives the constant form, e.g. 1 h 30 min becomes "01:30:00"
				// and 2 days 5 min becomes "2.00:05:00".
				get { return RecordingTime.ToString(); }
				// Parse reads that form back, and a malformed attribute value throws, which aborts
				// the whole XML load.
				set { RecordingTime = TimeSpan.Parse(value); }
			}

			//SetupSaveLocationAndFilenameFormatPopupPart
			[XmlAttribute]
			public string FilePath { get; set; }

			[XmlAttribute]
			public string Format { get; set; }

			[XmlAttribute]
			public string Prefix { get; set; }

			[XmlAttribute]
			public int InitialCounterValue { get; set; }
			
		#endregion
	}
}
