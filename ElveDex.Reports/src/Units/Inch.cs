/*
 * An inch length stored as a double, implicitly convertible to and from double and from Twip, or
 * built from pixels.
 */
using System;

namespace ElveDex.Reports.Units
{
    [Serializable]
    public class Inch : Unit<double>
    {
        public Inch()
        {
        }

        public Inch(double value)
        {
            Value = value;
        }

        /// <summary>
        /// Divides pixels by dots per inch; 192 pixels at 96 dpi give 2 inches.
        /// </summary>
        public static Inch FromPixels(double pixels, double dpi)
        {
            return new Inch(pixels/dpi);
        }

        public static implicit operator Inch(double value)
        {
            return new Inch(value);
        }

        public static implicit operator double(Inch value)
        {
            return value.Value;
        }

        public static implicit operator Inch(Twip twip)
        {
            // The double cast keeps fractions, so 720 twips give 0.5 inch.
            return new Inch(twip.Value/(double) LengthUnitRatio.TwipsInInch);
        }
    }
}
