/*
 * Holds parameter name constants and builds node map root paths. Each path is "@" followed by a
 * ParameterPath value and "/Root", computed again on every read of the property.
 */
using Basler.Pylon.Controls.Common.Cameras;

namespace Basler.Pylon.Controls.Common.Constants
{
    public class ParameterNames
    {
        public const string TransportLayerPrefix = "@TransportLayer";
        public const string DevicePrefix = "@CameraDevice";

        public static string CameraDeviceRoot
        {
            get { return "@" + ParameterPath.CameraDevice + "/Root"; }
        }

        public const string DeviceReset = "DeviceReset";

        public static string TransportLayerRoot
        {
            get { return "@" + ParameterPath.DeviceTransportLayer + "/Root"; }
        }

        public static string FirstStreamGrabberRoot
        {
            get { return "@" + ParameterPath.StreamGrabber0 + "/Root"; }
        }
    }
}
