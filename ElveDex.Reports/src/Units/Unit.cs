/*
 * Base class holding one measured value; subclasses fix its storage type.
 */
using System;

namespace ElveDex.Reports.Units
{
    [Serializable]
    public class Unit<TValue>
    {
        public TValue Value { get; set; }

    }
}
