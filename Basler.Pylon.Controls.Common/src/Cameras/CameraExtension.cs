/*
 * Extension methods that classify a camera by series and report its state. GetState handles a
 * missing camera or info and an open camera itself. Otherwise it asks CameraFinder for the
 * device's accessibility, and ConvertDeviceAccessiblityToCameraState maps that onto CameraState.
 */
using System;
using Basler.Pylon;
using Basler.Pylon.Controls.Common.Helpers;

namespace  Basler.Pylon.Controls.Common.Cameras{
    public static class CameraExtension
    {
        public static CameraSeries GetSerie(this ICamera camera)
        {
            var modelName = camera.CameraInfo[CameraInfoKey.ModelName];

            if (String.IsNullOrEmpty(modelName))
                return CameraSeries.Other;

            // The series is looked up from the first two characters of the model name by enum
            // description, through the Helpers extension.
            var result = (CameraSeries)modelName.Substring(0, 2).GetEnumFromDescription(typeof(CameraSeries));
            return result;
        }

        public static CameraState GetState(this ICamera camera)
        {
            if (camera == null || camera.CameraInfo == null)
                return CameraState.Unknown;

            // An open camera reports Opened without the device's accessibility being queried.
            if (camera.IsOpen)
                return CameraState.Opened;

            var state = camera.GetDeviceAccessibility();

            return ConvertDeviceAccessiblityToCameraState(state);
        }

        internal static CameraState ConvertDeviceAccessiblityToCameraState( DeviceAccessibilityInfo state )
        {
            // Ok becomes Available; Opened, OpenedExclusively and NotReachable all become Blocked;
            // any other value becomes Unknown.
            switch( state)
            {
                case DeviceAccessibilityInfo.Ok:
                    return CameraState.Available;
                case DeviceAccessibilityInfo.Opened:
                case DeviceAccessibilityInfo.NotReachable:
                case DeviceAccessibilityInfo.OpenedExclusively:
                    return CameraState.Blocked;
                default:
                    return CameraState.Unknown;
            }
        }
        private static DeviceAccessibilityInfo GetDeviceAccessibility(this ICamera camera)
        {
            var value = CameraFinder.GetDeviceAccessibilityInfo(camera.CameraInfo);
            return value;
        }
    }
}
