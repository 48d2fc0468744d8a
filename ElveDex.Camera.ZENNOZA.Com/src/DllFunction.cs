/*
 * Declares P/Invoke entry points into RZCamAPIu.dll alongside fixed tables of resolution labels
 * and sizes. Every native call takes the camera handle as its first argument and returns an int
 * that callers must examine themselves, since nothing here turns it into an exception. The class
 * has no access modifier, so it is internal, and ComVisible(false) hides it from COM.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    class DllFunction
    {
        /// <summary>
        /// A const value is copied into each assembly that uses it at compile time.
        /// </summary>
        public const int SerialNumberLength = 16;

        /// <summary>
        /// Each entry pairs a display label with its width and height, largest first; the label and
        /// the numbers are written separately, so they must be kept in agreement. Here each step
        /// halves both sides, e.g. 3488 × 2560 → 1744 × 1280 → 872 × 640.
        /// </summary>
        public static TagResolution[] lpszResolution900 = new TagResolution[]{
            new TagResolution("3488 * 2560", 3488,   2560 ),
            new TagResolution("1744 * 1280", 1744,   1280 ),
            new TagResolution("872 * 640"  , 872 ,   640  )
        };
        /// <summary>
        /// Follows the same halving pattern: 2560 × 1944 → 1280 × 972 → 640 × 486.
        /// </summary>
        public static TagResolution[] lpszResolution500P = new TagResolution[]{
            new TagResolution("2560 * 1944", 2560,   1944 ),
            new TagResolution("1280 * 972",  1280,   972  ),
            new TagResolution("640 * 486"  , 640 ,   486  )
        };

        /// <summary>
        /// Unlike the halving tables, these entries are separate sizes listed from 2592 × 1944 down
        /// to 640 × 480.
        /// </summary>
        public static TagResolution[] lpszResolution500 = new TagResolution[]{
            new TagResolution("2592 * 1944", 2592,   1944 ),
            new TagResolution("2048 * 1536", 2048,   1536 ),
            new TagResolution("1600 * 1200", 1600,   1200 ),
            new TagResolution("1280 * 1024", 1280,   1024 ),
            new TagResolution("1024 * 768" , 1024,   768  ),
            new TagResolution("800 * 600"  , 800 ,   600  ),
            new TagResolution("640 * 480"  , 640 ,   480  )
        };

        /// <summary>
        /// Holds the same entries as lpszResolution500 without its top 2592 × 1944 row.
        /// </summary>
        public static TagResolution[] lpszResolution300 = new TagResolution[]{
            new TagResolution("2048 * 1536", 2048,   1536 ),
            new TagResolution("1600 * 1200", 1600,   1200 ),
            new TagResolution("1280 * 1024", 1280,   1024 ),
            new TagResolution("1024 * 768" , 1024,   768  ),
            new TagResolution("800 * 600"  , 800 ,   600  ),
            new TagResolution("640 * 480"  , 640 ,   480  )
        };
        /// <summary>
        /// Holds lpszResolution300 without its 2048 × 1536 row.
        /// </summary>
        public static TagResolution[] lpszResolution200 = new TagResolution[]{
            new TagResolution("1600 * 1200", 1600,   1200 ),
            new TagResolution("1280 * 1024", 1280,   1024 ),
            new TagResolution("1024 * 768" , 1024,   768  ),
            new TagResolution("800 * 600"  , 800 ,   600  ),
            new TagResolution("640 * 480"  , 640 ,   480  )
        };

        /// <summary>
        /// Holds lpszResolution200 without its 1600 × 1200 row.
        /// </summary>
        public static TagResolution[] lpszResolution130 = new TagResolution[]{
            new TagResolution("1280 * 1024", 1280,   1024 ),
            new TagResolution("1024 * 768" , 1024,   768  ),
            new TagResolution("800 * 600"  , 800 ,   600  ),
            new TagResolution("640 * 480"  , 640 ,   480  )
        };

        /// <summary>
        /// CharSet.Auto applies to every import here, so on Windows string arguments are marshalled
        /// as UTF-16. CapInfoStruct is passed by ref, which lets the native side read it and write
        /// results back into the caller's instance.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetCapInfo(IntPtr hCamera, ref CapInfoStruct pCapInfo);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetContrastValue(IntPtr hCamera, int fValue);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetDeviceType(IntPtr hCamera, ref RZCAMERA CamType);

        /// <summary>
        /// A bool argument is marshalled by default as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetShowAutoMark(IntPtr hCamera, bool bShow);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetParamFlip(IntPtr hCamera, FLIP_MODE DLParam);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetParamColor(IntPtr hCamera, COLOR_MODE DLParam);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_StartView(IntPtr hCamera, string lpszWindowName, uint dwStyle,
               int x, int y, int nWidth, int nHeight, IntPtr hwndParent, IntPtr nIDorHMenu);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_StopView(IntPtr hCamera);

        /// <summary>
        /// The delegate passed here must stay referenced from managed code for as long as the
        /// library may call it; otherwise the garbage collector can reclaim it. btTarget is a byte,
        /// so the target is limited to 0–255.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetDoAWB(IntPtr hCamera, bool bAWB, byte btTarget, DL_AUTOCALLBACK pfAWBCallback, IntPtr lpContext);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetDoAE(IntPtr hCamera, bool bAE, byte btTarget, DL_AUTOCALLBACK pfAECallback, IntPtr lpContext);

        /// <summary>
        /// pDest is a raw unmanaged pointer, so the memory behind it must stay allocated and
        /// unmoved for the duration of the call.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetRgbFrameToBmp(IntPtr hCamera, ref CapInfoStruct pCapInfo, IntPtr pDest, string strFileName, bool SaveData);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetRgbFrameToJpeg(IntPtr hCamera, ref CapInfoStruct pCapInfo, IntPtr pDest, string strFileName, int nQuality);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetRawFrame(IntPtr hCamera, ref CapInfoStruct pCapInfo);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetShowVideo(IntPtr hCamera, bool bShow);

        /// <summary>
        /// The same lifetime rule as RZ_SetDoAWB applies: the frame callback delegate must be kept
        /// alive while the library holds it.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetFrameCallBack(IntPtr hCamera, DL_FRAMECALLBACK FrameCB, IntPtr lpContext);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetVideoSize(IntPtr hCamera, int nWidth, int nHeight);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetScrollOffset(IntPtr hCamera, int Xoffset, int Yoffset);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_CaptureToAvi(IntPtr hCamera, bool bStart, string strFileName);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetRawFrameToBmp(IntPtr hCamera, ref  CapInfoStruct pCapInfo, string strFileName);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetGainR(IntPtr hCamera, int nIdxR);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetGainG(IntPtr hCamera, int nIdxG);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_SetGainB(IntPtr hCamera, int nIdxB);
        
        /// <summary>
        /// Each getter writes its value into the ref argument, separately from the int it returns.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetGainR(IntPtr hCamera, ref int nIdxR);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetGainG(IntPtr hCamera, ref int nIdxG);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetGainB(IntPtr hCamera, ref int nIdxB);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetTotalDeviceNum(IntPtr hCamera, ref int pNum);

        /// <summary>
        /// The StringBuilder is marshalled as a writable buffer sized by its capacity. No length is
        /// passed, so that capacity must cover the longest name the library can write.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetFriendlyName(IntPtr hCamera, StringBuilder pName);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetFrameRate(IntPtr hCamera, ref float pfFrameRate);

        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetDeviceID(IntPtr hCamera, ref uint nDeviceId);

        /// <summary>
        /// The array is passed as a pointer to its first element with no length argument. The
        /// caller must therefore allocate it large enough before making the call.
        /// </summary>
        [DllImport("RZCamAPIu.dll", CharSet = CharSet.Auto)]
        public static extern int RZ_GetSerialNumber(IntPtr hCamera, [MarshalAs(UnmanagedType.LPArray)] byte[] serialNumber);
    }
}
