// Stands in for DirectShowLib's enums, pin categories and helpers that ElveDex.Common.DS and the
// DirectShow camera drivers call.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    public enum CameraControlProperty
    {
        Exposure = 4
    }

    [Flags]
    public enum CameraControlFlags
    {
        None = 0x0,
        Auto = 0x0001,
        Manual = 0x0002
    }

    public enum VideoProcAmpProperty
    {
        Brightness,
        Contrast,
        Hue,
        Saturation,
        Sharpness,
        Gamma,
        ColorEnable,
        WhiteBalance,
        BacklightCompensation,
        Gain
    }

    [Flags]
    public enum VideoProcAmpFlags
    {
        None = 0,
        Auto = 0x0001,
        Manual = 0x0002
    }

    [Flags]
    public enum VideoControlFlags
    {
        None = 0x0,
        FlipHorizontal = 0x0001,
        FlipVertical = 0x0002
    }

    [Flags]
    public enum KSPropertySupport
    {
        Get = 1,
        Set = 2
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    public static class DsFindPin
    {
        /// <summary>
        /// Without DirectShow a filter has no pins, so nothing is found.
        /// </summary>
        public static IPin ByCategory(IBaseFilter vSource, Guid pinCategory, int iIndex)
        {
            return null;
        }
    }

    public static class DsError
    {
        /// <summary>
        /// Throws the exception that a failing HRESULT stands for; success codes pass.
        /// </summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }
}
