/*
 * Holds snapshot format, compression, sizing and file-naming choices, which XmlSerializer saves
 * mostly as attributes.
 */
using System;
using System.IO.Packaging;
using System.Xml.Serialization;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Snap Settings used by the Barstackoffice Snapshot View and by the Set Up Snap Popup.
	/// </summary>
	[Serializable]
	public class SnapshotSettings
	{
		#region Properties

			//SetupFormatPopupPart
			[XmlAttribute]
			public SnapshotImageTypes FileType { get; set; }

			[XmlAttribute]
			public bool CompressionSettingVisible { get; set; }

			/// <summary>
			/// CompressionOption is the package compression level enum from System.IO.Packaging.
			/// </summary>
			[XmlAttribute]
			public CompressionOption MvisxCompression { get; set; }

			[XmlAttribute]
			public int JpegCompression { get; set; }

			[XmlAttribute]
			public bool TiffCompression { get; set; }

			[XmlAttribute]
			public bool SaveSnapshotAsGrayscale { get; set; }

			[XmlAttribute]
			public bool CaptureAdditionalSnapshotInTheLastSecond { get; set; }

			[XmlAttribute]
			public bool AutoSaveSnapshotToFile { get; set; }

			[XmlAttribute]
			public string FilePath { get; set; }

			[XmlAttribute]
			public bool OpenNewSnapshotsAfterSnap { get; set; }

			[XmlAttribute]
			public bool OriginalSize { get; set; }

			/// <summary>
			/// XmlSerializer cannot write a Nullable&lt;int&gt; as an attribute, so Width and
			/// Height are serialized as elements instead.
			/// </summary>
			[XmlElement]
			public int? Width { get; set; }

			[XmlElement]
			public int? Height { get; set; }

			//SetupSaveLocationAndFilenameFormatPopupPart
			[XmlAttribute]
			public string Format { get; set; }

			[XmlAttribute]
			public string Prefix { get; set; }

			[XmlAttribute]
			public int InitialCounterValue { get; set; }

		#endregion
	}
}
