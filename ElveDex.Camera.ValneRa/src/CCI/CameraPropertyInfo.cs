/*
 * Holds one camera property's numeric Id and its default value.
 */
namespace ElveDex.Camera.ValneRa.CCI
{
    class CameraPropertyInfo<TValue>
    {
        public int Id { get; set; }

        public TValue DefaultValue { get; set; }
    }
}
