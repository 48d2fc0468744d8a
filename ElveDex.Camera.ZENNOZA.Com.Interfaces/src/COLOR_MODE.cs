using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 视频颜色模式
    /// </summary>
    [ComVisible(true)]
    [Guid("7B17D2CF-A974-4DA9-BC4C-2EDF36F936C7")]
    public enum COLOR_MODE
    {
        /// <summary>
        /// 输出RGB24格式
        /// </summary>
        COLOR_RGB24,

        /// <summary>
        /// 输出RGB24格式（增强清晰度）
        /// </summary>
        COLOR_RGB24_CLEAR,

        /// <summary>
        /// 输出灰度图像
        /// </summary>
        COLOR_GRAY,

        /// <summary>
        /// 输出原始数据
        /// </summary>
        COLOR_RAWDATA,
    }
}
