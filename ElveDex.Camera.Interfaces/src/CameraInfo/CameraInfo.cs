/*
 * Plain settable data for one camera: Vid, Pid, display and model names, and an enabled flag.
 */
namespace ElveDex.Camera.Interfaces.CameraInfo
{
    public class CameraInfo
    {
        public int Vid { get; set; }

        public int Pid { get; set; }

        public string DisplayName { get; set; }

        public string ModelName { get; set; }

        public bool Enabled { get; set; }
    }
}
