/*
 * An EMU length stored as a long, implicitly convertible to and from long and from Twip.
 */
using System;

namespace ElveDex.Reports.Units
{
    [Serializable]
    public class Emu : Unit<long>
    {
        public Emu()
        {
        }

        public Emu(long value)
        {
            Value = value;
        }

        public static implicit operator Emu(long value)
        {
            return new Emu(value);
        }

        public static implicit operator long(Emu value)
        {
            return value.Value;
        }

        public static implicit operator Emu(Twip twip)
        {
            // Multiplies by 635 EMUs per twip, so 2 twips become 1,270 EMUs.
            return new Emu(twip.Value * LengthUnitRatio.EMUsInTwip);
        }
    }
}
