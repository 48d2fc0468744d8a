using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    internal static class Error
    {
        /// <summary>
        /// Turns a status returned by the native library into an RzCameraException; Success passes.
        /// </summary>
        public static void Handle(int status)
        {
            if (status != (int) RzCameraError.Success)
            {
                throw new RzCameraException((RzCameraError) status);
            }
        }
    }
}
