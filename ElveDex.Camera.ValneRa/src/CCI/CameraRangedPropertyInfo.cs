/*
 * Extends a property entry with minimum and maximum values of the same type.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    class CameraRangedPropertyInfo<TValue> : CameraPropertyInfo<TValue>
    {
        public TValue MinValue { get; set; }

        public TValue MaxValue { get; set; }
    }
}
