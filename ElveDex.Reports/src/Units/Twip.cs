/*
 * A twip length stored as a long, implicitly convertible from long, Emu and Inch and to long.
 */
using System;

namespace ElveDex.Reports.Units
{
    [Serializable]
    public class Twip : Unit<long>
    {
        public Twip(long value)
        {
            Value = value;
        }

        public Twip()
        {
        }

        public static implicit operator Twip(long value)
        {
            return new Twip(value);
        }

        public static implicit operator long(Twip value)
        {
            return value.Value;
        }

        public static implicit operator Twip(Emu emu)
        {
            // Integer division truncates, so 1,000 EMUs become 1 twip and the remaining 365 are
            // dropped.
            return new Twip(emu.Value / LengthUnitRatio.EMUsInTwip);
        }

        public static implicit operator Twip(Inch inch)
        {
            // The cast truncates toward zero, so 0.5 inch gives 720 twips and 0.0005 inch gives 0.
            return new Twip((long) (inch.Value*LengthUnitRatio.TwipsInInch));
        }
    }
}
