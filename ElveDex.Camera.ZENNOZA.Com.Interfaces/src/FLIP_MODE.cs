using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 视频显示计算
    /// </summary>
    [ComVisible(true)]
    [Guid("92DD9351-BB46-4F52-ADD2-138EE746754F")]
    public enum FLIP_MODE
    {
        /// <summary>
        /// 自然模式
        /// </summary>
        FLIP_NATURAL,

        /// <summary>
        /// 左右翻转
        /// </summary>
        FLIP_LEFTRIGHT,

        /// <summary>
        /// 上下翻转
        /// </summary>
        FLIP_UPDOWN,

        /// <summary>
        /// 旋转180
        /// </summary>
        FLIP_ROTATE180,

        /// <summary>
        /// 旋转90
        /// </summary>
        FLIP_ROTATE90,

        /// <summary>
        /// 旋转270
        /// </summary>
        FLIP_ROTATE270,

        /// <summary>
        /// 旋转90后上下翻转
        /// </summary>
        FLIP_ROTATE90ANDFLIPV,

        /// <summary>
        /// 旋转270后上下翻转
        /// </summary>
        FLIP_ROTATE270ANDFLIPV,
    }
}
