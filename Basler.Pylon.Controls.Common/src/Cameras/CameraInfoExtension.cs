/*
 * Classifies a camera info record by its DeviceType string.
 */
using System;
using Basler.Pylon;

namespace Basler.Pylon.Controls.Common.Cameras{
    public static class CameraInfoExtension
    {
        public static CameraType GetCameraType(this ICameraInfo info)
        {
            var typeStr = GetCameraTypeStr(info);
            // Ordinal, case-insensitive comparisons against pylon's DeviceType constants, tried in
            // turn; a null or unmatched string falls through to Other.
            var compareResult = StringComparer.OrdinalIgnoreCase.Compare(typeStr, Basler.Pylon.DeviceType.Usb);
            if (compareResult == 0)
                return CameraType.Usb;
            compareResult = StringComparer.OrdinalIgnoreCase.Compare(typeStr, DeviceType.GigE);
            if (compareResult == 0)
                return CameraType.GigE;
            compareResult = StringComparer.OrdinalIgnoreCase.Compare(typeStr, DeviceType.CameraLink);
            if (compareResult == 0)
                return CameraType.CamLink;

            return CameraType.Other;
        }
        public static string GetCameraTypeStr(this ICameraInfo info)
        {
            // Returns the raw DeviceType entry of the info record.
            return info[CameraInfoKey.DeviceType];
        }
    }
}
