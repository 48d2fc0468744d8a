/*
 * Compares camera info records by serial number alone, so the same device found in two scans
 * counts as equal; the Except in CameraProvider.Actualize depends on this.
 */
using System.Collections.Generic;
using Basler.Pylon;

namespace Basler.Pylon.Controls.Common.Cameras{
    public class CameraInfoEqualityComparer : IEqualityComparer<ICameraInfo>
    {
        public bool Equals(ICameraInfo x, ICameraInfo y)
        {
            // Null on either side is unequal, even null against null.
            if (x == null)
                return false;

            if (y == null)
                return false;

            return x[CameraInfoKey.SerialNumber] == y[CameraInfoKey.SerialNumber];
        }

        public int GetHashCode(ICameraInfo obj)
        {
            if (obj == null)
                return 0;

            return obj[CameraInfoKey.SerialNumber].GetHashCode();
        }
    }
}
