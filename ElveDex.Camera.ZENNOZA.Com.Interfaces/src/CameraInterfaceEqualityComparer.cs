/*
 * Treats two camera interface objects as the same camera when their serial numbers match, and
 * treats two nulls as equal, so duplicates can be removed in hash-based collections.
 */
using System.Collections.Generic;
namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头接口比较器
    /// </summary>
    public class CameraInterfaceEqualityComparer : IEqualityComparer<ICameraInterface>
    {
        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="x">比较对象</param>
        /// <param name="y">被比较对象</param>
        /// <returns></returns>
        public bool Equals(ICameraInterface x, ICameraInterface y)
        {
            if (x == null)
            {
                return y == null;
            }

            if (y == null)
            {
                return false;
            }

            // Ordinal, case-sensitive match of serial numbers.
            return x.SerialNumber.Equals(y.SerialNumber);
        }

        /// <summary>
        /// 获取哈希编码
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(ICameraInterface obj)
        {
            if (obj == null)
            {
                // A fixed value for null matches Equals, where two nulls are equal.
                return -1;
            }

            // Hashes the same serial number that Equals compares, so equal cameras share a bucket.
            return obj.SerialNumber.GetHashCode();
        }
    }
}
