using System;
using System.Windows.Media;

namespace ElveDex.Common.Serialization
{
	/// <summary>
	/// Serializable structure that represents a color value in the sRGB color space.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This value type serves the purpose of a unmutable and serializable <see cref="System.Windows.Media.Color"/> value type.<para/>
	///
	/// Even though <see cref="System.Windows.Media.Color"/> is declared with the <see cref="SerializableAttribute"/> and therefore
	/// is serializable, it breaks at the inability to deserialize such instances since the type is immutable. The only way to achieve
	/// serialization capabilities for a color value type in our case appears to be to declare an own structure being decorated with
	/// the serializable attribute that constructs a compatible <see cref="System.Windows.Media.Color"/> instance when deserialized.
	/// Since <c>SerializableColor</c> is a replica of <see cref="System.Windows.Media.Color"/> and implicit type conversions are available,
	/// it should be compatible without hassle.<para/>
	/// </para>
	/// </remarks>
	/// <seealso cref="System.Windows.Media.Color"/>
	[Serializable]
	public struct SerializableColor
	{
		/// <summary>
		/// Alpha value. 
		/// </summary>
		public byte A;

		/// <summary>
		/// Red channel value.
		/// </summary>
		public byte R;

		/// <summary>
		/// Green channel value.
		/// </summary>
		public byte G;

		/// <summary>
		/// Blue channel value.
		/// </summary>
		public byte B;

		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableColor" /> structure, specifying alpha, red, green and blue channel values.
		/// </summary>
		/// <param name="a">Alpha value.</param>
		/// <param name="r">Red channel value.</param>
		/// <param name="g">Green channel value.</param>
		/// <param name="b">Blue channel value.</param>
		public SerializableColor(byte a, byte r, byte g, byte b)
		{
			// Channels are stored verbatim with no premultiplication or range check; bytes already
			// bound each to 0..255.
			A = a;
			R = r;
			G = g;
			B = b;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="SerializableColor" /> structure, specifying another <see cref="System.Windows.Media.Color" />
		/// instance to copy values from.
		/// </summary>
		/// <param name="color">The <see cref="System.Windows.Media.Color"/> value to copy channel values from.</param>
		public SerializableColor(Color color)
			: this(color.A, color.R, color.G, color.B)
		{}


		/// <summary>
		/// Performs an implicit type conversion from <see cref="System.Windows.Media.Color"/> to <see cref="SerializableColor"/>.
		/// </summary>
		/// <param name="color">The <see cref="System.Windows.Media.Color"/> value to convert.</param>
		/// <returns>The resulting <see cref="SerializableColor"/> value.</returns>
		public static implicit operator SerializableColor(Color color)
		{
			// Lets Color properties be assigned to SerializableColor members and back without
			// explicit casts.
			return new SerializableColor(color);
		}


		/// <summary>
		/// Performs an implicit type conversion from <see cref="SerializableColor"/> to <see cref="System.Windows.Media.Color"/>.
		/// </summary>
		/// <param name="colour">The <see cref="SerializableColor"/> value to convert.</param>
		/// <returns>The resulting <see cref="System.Windows.Media.Color"/> value.</returns>
		public static implicit operator Color(SerializableColor colour)
		{
			// FromArgb yields an sRGB color with the same four bytes, so a round trip through this
			// struct preserves the value exactly.
			return Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
		}
	}
}
