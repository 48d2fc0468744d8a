/*
 * Carries one scale value, fixed at construction, as the capture commands' argument.
 */
namespace ElveDex.Snapshoting.Control
{
    public class SnapshotingParams
    {
        public double Scale { get; private set; }

        public SnapshotingParams(double scale)
        {
            Scale = scale;
        }
    }
}
