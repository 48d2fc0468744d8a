using ElveDex.Common.Com.Interfaces;
using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头获取图像监听接口
    /// </summary>
    /// <remarks>
    /// 摄像头获取图像监听接口
    /// </remarks>
    [ComVisible(true)]
    [Guid("C1420682-2B65-45A4-8480-3FDC0E9E97B1")]
    public interface ICameraFrameCallback
    {
        /// <summary>
        /// 读取摄像头帧的回调函数
        /// </summary>
        /// <param name="prepareData">回调读取摄像头帧的数据</param>
        void OnFrameGrabbed(IAction prepareData);
    }
}
