/*
 * Treats two cameras as equal when their CameraInfo serial numbers match, so equality and hashing
 * follow the device rather than the object.
 */
using System.Collections.Generic;
using Basler.Pylon;

namespace Basler.Pylon.Controls.Common.Cameras{
    public class CameraEqualityComparer : IEqualityComparer<ICamera>
    {
        public bool Equals(ICamera x, ICamera y)
        {
            // A null camera, or one without CameraInfo, is never equal to anything, not even
            // another null; such cameras hash to 0.
            if (x == null || x.CameraInfo == null)
                return false;

            if (y == null || y.CameraInfo == null)
                return false;

            return x.CameraInfo[CameraInfoKey.SerialNumber] == y.CameraInfo[CameraInfoKey.SerialNumber];
        }

        public int GetHashCode(ICamera obj)
        {
            if (obj == null)
                return 0;
            if (obj.CameraInfo == null)
                return 0;

            return obj.CameraInfo[CameraInfoKey.SerialNumber].GetHashCode();
        }
    }
}
