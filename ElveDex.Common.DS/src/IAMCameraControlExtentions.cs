/*
 * Extension methods that hide the out-parameter style of IAMCameraControl: GetValue returns the
 * property's value directly and can still hand back its flags, while SetValue writes a value with
 * Manual flags unless other flags are passed. The single-argument GetValue forwards to the
 * two-argument one and discards the flags.
 */
using DirectShowLib;

namespace ElveDex.Common.DS
{
    // https://sourceforge.net/p/directshownet/discussion/155118/thread/ff577ca2/

    public static class IAMCameraControlExtentions
    {
        public static int GetValue(this IAMCameraControl @this, CameraControlProperty property)
        {
            CameraControlFlags flags;
            return @this.GetValue(property, out flags);
        }

        public static int GetValue(this IAMCameraControl @this, CameraControlProperty property, out CameraControlFlags flags)
        {
            int value;
            @this.Get(property, out value, out flags);
            return value;
        }

        public static void SetValue(this IAMCameraControl @this, CameraControlProperty property, int value, CameraControlFlags flags = CameraControlFlags.Manual)
        {
            HResult hr = @this.Set(property, value, flags);
        }
    }
}
