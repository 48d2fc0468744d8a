using System;
using System.Windows;
using System.Windows.Media;
using ElveDex.Common.Serialization;

namespace ElveDex.Common.Models
{
	using System.Xml.Serialization;
	using System.Globalization;

	/// <summary>
	/// Class for saving and restoring Drawing tool default font and stroke settings in app.config.
	/// </summary>
	[Serializable]
	public class DefaultAppearanceSettings
	{
		/// <summary>
		/// Preset sizes offered to the user; stored sizes are matched against them with
		/// FontSizeTollerance.
		/// </summary>
		public static readonly double[] DefaultFontSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 55, 63, 72, 84, 96, 110, 127, 146, 167, 192, 221 };
		public static readonly double[] DefaultStrokeWidths = { 1,2,3,4,5,6 };
		public static readonly Color DefaultStrokeColor = Color.FromRgb(0, 39, 118);
		/// <summary>
		/// Copied from the system message font by source name so the default does not share the
		/// system instance.
		/// </summary>
		public static readonly FontFamily DefaultFontFamily = new FontFamily(SystemFonts.MessageFontFamily.Source);
		public const double DefaultFontSize = 12;
		public const double FontSizeTollerance = 0.1;
		public const double DefaultStrokeWidth = 1;
		public const double StrokeWidthTollerance = 0.1;

		#region Properties

			/// <summary>
			/// Gets or sets Color property. Serialize as a nested element instead of an XmlAttribute.
			/// </summary>
			[XmlElement(Type = typeof(SerializableColor))]
			public Color Color { get; set; }

			/// <summary>
			/// Gets or sets Font property. This property is not XML serializable.
			/// </summary>
			[XmlIgnore]
			public FontFamily Font { get; set; }

			/// <summary>
			/// Gets or sets Font property. Serialize the value of the property instead of the property itself.
			/// </summary>
			[XmlElement("Font")]
			public SerializableFont XmlFont
			{
				// Throws if Font is null, so Font must be set before serializing.
				get { return SerializableFont.FromFont(Font); }
				// Deserialization rebuilds Font from the stored family name.
				set { Font = value.ToFont(); }
			}

			/// <summary>
			/// Gets or sets Size property.
			/// </summary>
			[XmlAttribute]
			public int Size { get; set; }

			/// <summary>
			/// Gets or sets the StrokeWidth property. This property is not an XmlAttribute.
			/// </summary>
			[XmlIgnore]
			public double StrokeWidth { get { return strokeWidth; } set { strokeWidth = value; } }

			/// <summary>
			/// Gets or sets the StrokeWidth property. Serialize the value of the property instead of the property itself.
			/// </summary>
			[XmlElement("StrokeWidth")]
			public string StrokeWidthString
			{
				// Invariant culture keeps the decimal point fixed, e.g. 1.5 stays "1.5" regardless
				// of locale.
				get { return StrokeWidth.ToString(CultureInfo.InvariantCulture); }
				set
				{
					double strokeWidth;
					// Unparseable text falls back to DefaultStrokeWidth instead of failing the
					// whole load.
					this.strokeWidth = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out strokeWidth) ? strokeWidth : DefaultStrokeWidth;
				}
			}

		#endregion

		#region Methods

			public static bool AreEqualFontSizes(double size1, double size2)
			{
				// Sizes within 0.1 count as equal, e.g. 12 and 12.05 match but 12 and 12.2 do not.
				return Math.Abs(size1 - size2) <= FontSizeTollerance;
			}

			public static bool AreEqualStrokeWidths(double width1, double width2)
			{
				return Math.Abs(width1 - width2) <= StrokeWidthTollerance;
			}

		#endregion

		#region Fields

			private double strokeWidth = DefaultStrokeWidth;

		#endregion
	}
}
