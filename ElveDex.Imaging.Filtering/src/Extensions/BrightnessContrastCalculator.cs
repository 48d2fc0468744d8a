/*
 * Converts brightness and contrast levels into an integer offset and a float multiplier, then
 * applies them to 16-bit samples. Callers compute the pair once per image, then pass it to
 * CorrectValue for each sample.
 */
using System;

namespace ElveDex.Imaging.Filtering.Extensions
{
	/// <summary>
	/// Helper class calculating adjustment values.
	/// </summary>
	public sealed class BrightnessContrastCalculator
	{
		public const int Middle8Bit = 127;
		public const int Middle16Bit = 32767;

		static Int32 Limit16BitValue(Int32 value)
		{
			return Math.Min(UInt16.MaxValue, Math.Max(0, value));
		}

		public static void CalculateAttributes8BitPerSample(float brightness, float contrast, out int offset, out float multiplier)
		{
			BrightnessContrastCalculator.CalculateAttributes(brightness, contrast, out multiplier);
			offset = (Int32)(brightness * Byte.MaxValue);
		}

		public static void CalculateAttributes16BitPerSample(float brightness, float contrast, out int offset, out float multiplier)
		{
			BrightnessContrastCalculator.CalculateAttributes(brightness, contrast, out multiplier);
			offset = (Int32)(brightness * UInt16.MaxValue);
		}

		public static UInt16 CorrectValue(UInt16 value, int offset, float multiplier)
		{
			// Shifts the sample by offset around 32767, scales it, shifts back and clamps to
			// 0..65535; e.g. value 40000, offset 0, multiplier 2 gives 47233.
			return (UInt16)BrightnessContrastCalculator.Limit16BitValue((Int32)((value - Middle16Bit + offset) * multiplier + Middle16Bit));
		}

		/// <summary>
		/// Contrast 0 gives about 0.999; 0.25 gives 1/0.501, about 2.0; -0.25 gives 0.501.
		/// </summary>
		private static void CalculateAttributes(float brightness, float contrast, out float multiplier)
		{
			// Contrast Calculation.
			if (contrast >= 0)
				multiplier = (1 / (1.001f - contrast * 2));
			else
				multiplier = (1.001f + contrast * 2);
		}
	}
}
