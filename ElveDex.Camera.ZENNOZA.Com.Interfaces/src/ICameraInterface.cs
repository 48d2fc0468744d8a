using ElveDex.Common.Com.Interfaces;
using System;
using System.Runtime.InteropServices;
namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头接口
    /// </summary>
    /// <remarks>
    /// 摄像头接口
    /// </remarks>
    [ComVisible(true)]
    [Guid("A6D3ABCF-3BFA-43BC-9D0F-414C24A9F0AC")]
    public interface ICameraInterface : IDisposable
    {
        /// <summary>
        /// 摄像头类型
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：RZCAMERA(枚举类型)
        /// 摄像头类型
        /// </remarks>
        RZCAMERA DeviceType { get; }

        /// <summary>
        /// 摄像头个数
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 摄像头个数
        /// </remarks>
        int DeviceCount { get; }

        /// <summary>
        /// 输出帧速率
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Single(浮点型)
        /// 输出帧速率
        /// </remarks>
        float FrameRate { get; }

        /// <summary>
        /// 序列号
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：BStr(字符串)
        /// 序列号
        /// </remarks>
        string SerialNumber { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// 摄像机友好名
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：BStr(字符串)
        /// 摄像机友好名
        /// </remarks>
        string FriendlyName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// 摄像机产商设备名称
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：BStr(字符串)
        /// 摄像机产商设备名称
        /// </remarks>
        string ManufacturerDeviceName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// 设备索引，从0~N-1
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设备索引，从0~N-1
        /// </remarks>
        int Index { get; }

        /// <summary>
        /// 支持的分辨率列表
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：RzResolution(结构类型)
        /// 支持的图片分辨率列表
        /// </remarks>
        RzResolution[] Resolutions { [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_RECORD, SafeArrayUserDefinedSubType = typeof(RzResolution))] get; }

        /// <summary>
        /// 读取或设置图片当前分辨率
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：RzResolution(结构类型)
        /// 设置属性类型为：RzResolution(结构类型)
        /// 图片当前分辨率
        /// </remarks>
        RzResolution Resolution { get; set; }

        /// <summary>
        /// 读取或设置原生数据格式
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：COLOR_MODE(枚举类型)
        /// 设置属性类型为：COLOR_MODE(枚举类型)
        /// 原生数据格式
        /// </remarks>
        COLOR_MODE ColorMode { get; set; }

        /// <summary>
        /// 读取或设置视频显示计算模式
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：FLIP_MODE(枚举类型)
        /// 设置属性类型为：FLIP_MODE(枚举类型)
        /// 视频显示计算模式
        /// </remarks>
        FLIP_MODE FlipMode { get; set; }

        /// <summary>
        /// 图像对比度
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// 图像对比度
        /// </remarks>
        int Contrast { get; set; }

        /// <summary>
        /// 图像曝光值[1-100]
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// 图像曝光值[1-100]
        /// </remarks>
        int Exposure { get; set; }

        /// <summary>
        /// 增加综合 gain值[1-100]
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// 增加综合 gain值[1-100]
        /// </remarks>
        int Gain { get; set; }

        /// <summary>
        /// R通道 gain值[0-31]
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// R通道 gain值[0-31]
        /// </remarks>
        int GainR { get; set; }

        /// <summary>
        /// G通道 gain值[0-31]
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// G通道 gain值[0-31]
        /// </remarks>
        int GainG { get; set; }

        /// <summary>
        /// B通道 gain值[0-31]
        /// </summary>
        /// <remarks>
        /// 读取属性类型为：System.Int32(整型)
        /// 设置属性类型为：System.Int32(整型)
        /// B通道 gain值[0-31]
        /// </remarks>
        int GainB { get; set; }

        /// <summary>
        /// 仅在参数改变的时候收到通知。
        /// </summary>
        /// <remarks>
        /// 仅在参数改变的时候收到通知。
        /// </remarks>
        IVariantObservable ParameterChanged { get; }

        /// <summary>
        /// 开始预览
        /// </summary>
        /// <param name="hwnd">渲染图像的窗口句柄</param>
        /// <param name="callback">图像回调监听事件</param>
        /// <remarks>
        /// 通过调用方法：StartView ，参数类型：System.Intptr，ICameraFrameCallback ，无返回
        /// 打开摄像头视频显示窗口
        /// </remarks>
        void StartView(IntPtr hwnd, ICameraFrameCallback callback);

        /// <summary>
        /// 停止预览
        /// </summary>
        /// <remarks>通过调用方法：StopView ，参数类型：void ，无返回</remarks>
        void StopView();

        /// <summary>
        /// 重置所有参数
        /// </summary>
        /// <remarks>通过调用方法：ResetSettings ，参数类型：无 ，无返回</remarks>
        void ResetSettings();

        /// <summary>
        /// 启动自动曝光
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 通过调用方法：RunAutoExposure ，参数类型：void ，返回类型：ITask
        /// 启动自动曝光
        /// </remarks>
        ITask RunAutoExposure();

        /// <summary>
        /// 执行自动白平衡
        /// </summary>
        ITask RunAutoWhiteBalance();
    }
}
