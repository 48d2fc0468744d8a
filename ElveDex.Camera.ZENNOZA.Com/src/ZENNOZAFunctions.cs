using System;

using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com
{
    /// <summary>
    /// The fixed Guid keeps the COM type identity stable. Codes 14 and 16 have no member, so
    /// casting them gives an unnamed value.
    /// </summary>
    [ComVisible(true)]
    [Guid("EC95AE08-2B6D-416F-BFE6-44DCC5F141C4")]
    public enum RzCameraError
    {
        Success = 0, // 无错误
        InvalidHandle = 1, // 句柄无效
        NullPointer = 2, // 空指针错误
        FileOpenFailed = 3, // 文件打开错误
        NoDevice = 4, // 没有摄像机
        InvalidParameter = 5, // 参数错误
        OutOfMemory = 6, // out of memory
        NoPreviewRunning = 7, // 没有视频预览
        UnsupportedOSVersion = 8, // 不支持OS版本
        UsbNotAvailable = 9, // USB不可用
        NotSupported = 10, // 不支持的视频格式
        NoSerialString = 11, // 没有USB序列号
        VerificationError = 12, // 激活验证失败
        Timeout = 13, // 超时
        ScalingError = 15, // 缩放视频错误
        DisplayWindowExists = 17, // 重复建立显示窗口
        Allocated = 18, // 机子已经被分配
        AllocateFailed = 19, // 分配机子失败
        ReadError = 20, // 读错误
        WriteError = 21, // 写错误
        UsbOpen = 22, // USB已经打开
        CreateStreamError = 23, // 创建视频流错误
        SetStreamFormatError = 24, // 设置视频流格式错误
        /// <summary>
        /// A catch-all code that sits apart from the contiguous range.
        /// </summary>
        Unknown = 255  // 未知错误
    }


    // 回调函数定义
    public delegate void DL_FRAMECALLBACK(IntPtr lpParam1, IntPtr lpPoint, IntPtr lpContext);

    // 回调函数定义，3个参数
    // dw1,dw2均为DWORD_PTR类型，表示信号状态及默认值
    // lpContext
    public delegate void DL_AUTOCALLBACK(uint dw1, uint dw2, IntPtr lpContext);

    // 参数，用于getparam和setparam
    internal enum ENUM_Param
    {
        /// <summary>
        /// These ids are passed by number to getparam and setparam, so keep each value fixed.
        /// </summary>
        idResolution = 0,
        idContrast = 1,
        idExposure = 2,
        idGain_All = 3,
        idGain_R = 4,
        idGain_G = 5,
        idGain_B = 6,
        idOffsetX = 7,
        idOffsetY = 8,
        idControl = 9,
        idImageType = 10,
        idFlipMode = 11,
        idColorMode = 12,
    };

    /// <summary>
    /// One entry of a model's resolution table (DllFunction): its text and its size.
    /// </summary>
    internal struct TagResolution
    {
        public string m_name;
        public int m_width;
        public int m_height;

        public TagResolution(string name, int width, int height)
        {
            m_name = name;
            m_width = width;
            m_height = height;
        }
    }

    /// <summary>
    /// Capture settings passed to RZ_Initialize, RZ_GetCapInfo and RZ_SetCapInfo: the frame
    /// buffer the library writes into, the captured area and its offset on the sensor, exposure
    /// and gains.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CapInfoStruct
    {
        public IntPtr Buffer;
        public uint Width;
        public uint Height;
        public uint OffsetX;
        public uint OffsetY;
        public uint Exposure;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] Gain;

        public static CapInfoStruct Build()
        {
            return new CapInfoStruct { Gain = new byte[3] };
        }
    }

    internal enum RZIMAGETYPR
    {
        BMP = 0,
        JPEG = 1
    }

    internal enum RZ_COLOR_TYPE
    {
        RZ_COLOR = 0,   // 彩色视频
        /// <summary>
        /// Takes the value 1 from its position, so inserting a member before it changes that value.
        /// </summary>
        RZ_GRAY         // 灰度视频
    }
}
