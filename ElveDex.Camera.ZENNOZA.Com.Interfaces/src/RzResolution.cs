using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 图像分辨率
    /// </summary>
    [ComVisible(true)]
    [Guid("163CA68F-E30D-4002-94DC-C9AC6C477D4D")]
    public struct RzResolution
    {
        /// <summary>
        /// 宽
        /// </summary>
        public readonly int width;

        /// <summary>
        /// 高
        /// </summary>
        public readonly int height;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public RzResolution(int width, int height)
        {
            // The fields are readonly, so a resolution is changed only by building a new value,
            // for example new RzResolution(1280, 1024).
            this.width = width;
            this.height = height;
        }
    }
}
