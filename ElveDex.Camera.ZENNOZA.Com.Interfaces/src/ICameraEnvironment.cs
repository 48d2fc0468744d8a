using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头环境
    /// </summary>
    /// <remarks>
    /// 管理在系统中已连接的摄像头。
    /// </remarks>
    [ComVisible(true)]
    [Guid("339660C7-8985-4437-B4D8-DCF12951FB69")]
    public interface ICameraEnvironment
    {
        /// <summary>
        /// 摄像头接口列表
        /// </summary>
        ICameraInterfaceList CameraInterfaces { get; }

        /// <summary>
        /// 初始化错误信息
        /// </summary>
        string InitializationError { get; }

        /// <summary>
        /// 初始化环境
        /// </summary>
        /// <returns>返回初始化成功还是失败</returns>
        /// <remarks>
        /// 通过调用方法：Initialize ，参数类型：void ，返回类型：System.Boolean
        /// 初始化环境。会打开（如果已打开跳过）设备，并初始化supportedResolutions（分辨率列表）。
        /// 如果摄像头不止一个，Vid 0d64 且 Pid 为0x3003、0x3004、0x3006 才支持启动多个摄像头。
        /// 返回类型:System.Boolean
        /// </remarks>
        bool Initialize();

        /// <summary>
        /// 刷新设备
        /// </summary>
        /// <remarks>通过调用方法：Refresh ，参数类型：void ，无返回</remarks> 
        void Refresh();

        /// <summary>
        /// 设置进程与接口对象的关联关系
        /// </summary>
        /// <param name="processId">进程 ID</param>
        /// <remarks>
        /// 目前这个功能会实现一个物理摄像头可以在系统中启动多个进程，但是同一时刻只会有一个进程在指定的窗口中显示视频流。
        /// </remarks>
        void AssociateWithProcess(int processId);
    }
}
