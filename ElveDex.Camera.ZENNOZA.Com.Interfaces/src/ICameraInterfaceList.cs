using System.Collections;
using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头接口列表
    /// </summary>
    /// <remarks>
    /// 摄像头接口列表
    /// </remarks>
    [ComVisible(true)]
    [Guid("FF7303AC-BF25-4F5D-A003-D469689B4E45")]
    public interface ICameraInterfaceList : IEnumerable
    {
        /// <summary>
        /// 摄像头接口
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：ICameraInterface(对象类型)
        /// 摄像头接口
        /// </remarks>
        ICameraInterface this[int index] { get; }

        /// <summary>
        /// 结果集数量
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 结果集数量
        /// </remarks>
        int Count { get; }
    }
}
