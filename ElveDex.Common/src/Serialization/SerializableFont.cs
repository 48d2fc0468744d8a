using System;
using System.Windows.Media;

namespace ElveDex.Common.Serialization
{
	/// <summary>
    /// Since <see cref="FontFamily"/> can't be serialized we use this small helper class encapsulates the needed font family data and makes it serializable.
	/// </summary>
    [Serializable]
	public class SerializableFont
	{
        public string FontFamily { get; set; }

		/// <summary>
		/// Parameterless constructor for deserializers that need to create an empty instance.
		/// </summary>
		private SerializableFont() {}

		public SerializableFont(FontFamily f)
		{
			// Only the family source name is kept; a FontFamily built from a URI base loses that
			// base.
			FontFamily = f.Source;
		}

		public static SerializableFont FromFont(FontFamily f)
		{
			return new SerializableFont(f);
		}

		public FontFamily ToFont()
		{
			return new FontFamily(FontFamily);
		}
		
	}
}
