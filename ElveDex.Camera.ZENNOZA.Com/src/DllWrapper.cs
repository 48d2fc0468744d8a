/*
 * Exposes the camera library's exports as instance methods that resolve their entry point by name
 * on every call. Function<T> loads the module into the library field on demand, looks up the
 * export and wraps it in the matching private delegate type, which each Rz method then invokes,
 * passing the raw int status back. ReloadLibrary only drops the handle, so the next Rz call loads
 * the module again. Load and lookup failures surface as exceptions from that call, while the
 * returned status can be turned into an RzCameraException by Error.Handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA.Com
{
    /// <summary>
    /// Calls the entry points of RZCamAPIu.dll (as DllFunction declares them) through a module
    /// handle of its own, so ReloadLibrary can unload the library and the next call loads it
    /// again. A library that cannot be loaded fails the call, not the construction.
    /// </summary>
    [ComVisible(false)]
    internal class DllWrapper
    {
        /// <summary>
        /// Loaded by file name alone, so Windows' DLL search order decides which copy is found.
        /// </summary>
        private const string LibraryName = "RZCamAPIu.dll";

        /// <summary>
        /// Null until the first call and after ReloadLibrary; an invalid handle left by a failed
        /// load makes the next call try again.
        /// </summary>
        private SafeLibraryHandle library;

        /// <summary>
        /// CharSet.Auto marshals the string arguments as Unicode on Windows; delegates without this
        /// attribute marshal strings as ANSI by default.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Auto)]
        private delegate int InitializeFunction(string filterName, ref int index, ref CapInfoStruct capInfo, ref IntPtr hCamera);
        /// <summary>
        /// One delegate type serves every export with the same signature, e.g. RZ_Uninitialize and
        /// RZ_StopView both use HandleFunction.
        /// </summary>
        private delegate int HandleFunction(IntPtr hCamera);
        private delegate int GetIntFunction(IntPtr hCamera, out int value);
        private delegate int SetIntFunction(IntPtr hCamera, int value);
        private delegate int DeviceTypeFunction(IntPtr hCamera, ref RZCAMERA camType);
        private delegate int DeviceIdFunction(IntPtr hCamera, ref uint deviceId);
        private delegate int FrameRateFunction(IntPtr hCamera, ref float frameRate);
        /// <summary>
        /// The native side writes the name into the StringBuilder's buffer, whose capacity the
        /// caller chooses before the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Auto)]
        private delegate int FriendlyNameFunction(IntPtr hCamera, StringBuilder name);
        /// <summary>
        /// LPArray passes a pointer to the array's first byte; RZ_GetSerialNumber and
        /// RZ_SetSerialNumber share this type.
        /// </summary>
        private delegate int SerialNumberFunction(IntPtr hCamera, [MarshalAs(UnmanagedType.LPArray)] byte[] serialNumber);
        private delegate int CapInfoFunction(IntPtr hCamera, ref CapInfoStruct capInfo);
        /// <summary>
        /// The managed callback becomes a native function pointer that stays valid only while the
        /// delegate is reachable, so callers must keep a reference to it for as long as the library
        /// may call it; the same holds for AutoFunction.
        /// </summary>
        private delegate int FrameCallBackFunction(IntPtr hCamera, DL_FRAMECALLBACK frameCallback, IntPtr context);
        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Auto)]
        private delegate int StartViewFunction(IntPtr hCamera, string windowName, uint style, int x, int y, int width, int height, IntPtr parent, IntPtr menu);
        private delegate int AutoFunction(IntPtr hCamera, bool enable, byte target, DL_AUTOCALLBACK callback, IntPtr context);

        /// <summary>
        /// No delegate or address is cached, so after this nothing points into the released module
        /// and the next Function call loads it afresh.
        /// </summary>
        public void ReloadLibrary()
        {
            library?.Dispose();
            library = null;
        }

        private T Function<T>(string name)
        {
            if (library == null || library.IsInvalid)
            {
                // Flags 0 makes LoadLibraryEx behave like a plain LoadLibrary call.
                library = SafeLibraryHandle.LoadLibraryEx(LibraryName, IntPtr.Zero, 0);
                if (library.IsInvalid)
                {
                    throw new DllNotFoundException(LibraryName, new Win32Exception(Marshal.GetLastWin32Error()));
                }
            }

            // Looked up on every call, which costs one GetProcAddress and one delegate creation
            // per Rz method call.
            var address = SafeLibraryHandle.GetProcAddress(library, name);
            if (address == IntPtr.Zero)
            {
                throw new EntryPointNotFoundException(LibraryName + " has no " + name + ".");
            }
            return Marshal.GetDelegateForFunctionPointer<T>(address);
        }

        public int RzInitialize(string filterName, ref int index, ref CapInfoStruct capInfo, ref IntPtr hCamera)
            => Function<InitializeFunction>("RZ_Initialize")(filterName, ref index, ref capInfo, ref hCamera);

        public int RzUninitialize(IntPtr hCamera) => Function<HandleFunction>("RZ_Uninitialize")(hCamera);

        public int RzGetTotalDeviceNum(IntPtr hCamera, ref int count) => Function<GetIntFunction>("RZ_GetTotalDeviceNum")(hCamera, out count);

        public int RzGetDeviceType(IntPtr hCamera, ref RZCAMERA camType) => Function<DeviceTypeFunction>("RZ_GetDeviceType")(hCamera, ref camType);

        public int RzGetDeviceId(IntPtr hCamera, ref uint deviceId) => Function<DeviceIdFunction>("RZ_GetDeviceID")(hCamera, ref deviceId);

        public int RzGetFrameRate(IntPtr hCamera, ref float frameRate) => Function<FrameRateFunction>("RZ_GetFrameRate")(hCamera, ref frameRate);

        public int RzGetFriendlyName(IntPtr hCamera, StringBuilder name) => Function<FriendlyNameFunction>("RZ_GetFriendlyName")(hCamera, name);

        public int RzGetSerialNumber(IntPtr hCamera, byte[] serialNumber) => Function<SerialNumberFunction>("RZ_GetSerialNumber")(hCamera, serialNumber);

        public int RzSetSerialNumber(IntPtr hCamera, byte[] serialNumber) => Function<SerialNumberFunction>("RZ_SetSerialNumber")(hCamera, serialNumber);

        public int RzGetCapInfo(IntPtr hCamera, out CapInfoStruct capInfo)
        {
            // Filled from CapInfoStruct.Build() first, because the ref argument carries the struct
            // into the native call as well as back out.
            capInfo = CapInfoStruct.Build();
            return Function<CapInfoFunction>("RZ_GetCapInfo")(hCamera, ref capInfo);
        }

        public int RzSetCapInfo(IntPtr hCamera, ref CapInfoStruct capInfo) => Function<CapInfoFunction>("RZ_SetCapInfo")(hCamera, ref capInfo);

        /// <summary>
        /// The enum goes through as its int value, reusing the setter signature of the plain int
        /// parameters; the same applies to RzSetParamColor.
        /// </summary>
        public int RzSetParamFlip(IntPtr hCamera, FLIP_MODE flipMode) => Function<SetIntFunction>("RZ_SetParamFlip")(hCamera, (int) flipMode);

        public int RzSetParamColor(IntPtr hCamera, COLOR_MODE colorMode) => Function<SetIntFunction>("RZ_SetParamColor")(hCamera, (int) colorMode);

        public int RzGetContrastValue(IntPtr hCamera, out int value) => Function<GetIntFunction>("RZ_GetContrastValue")(hCamera, out value);

        public int RzSetContrastValue(IntPtr hCamera, int value) => Function<SetIntFunction>("RZ_SetContrastValue")(hCamera, value);

        public int RzGetGainR(IntPtr hCamera, out int value) => Function<GetIntFunction>("RZ_GetGainR")(hCamera, out value);

        public int RzGetGainG(IntPtr hCamera, out int value) => Function<GetIntFunction>("RZ_GetGainG")(hCamera, out value);

        public int RzGetGainB(IntPtr hCamera, out int value) => Function<GetIntFunction>("RZ_GetGainB")(hCamera, out value);

        public int RzSetGainR(IntPtr hCamera, int value) => Function<SetIntFunction>("RZ_SetGainR")(hCamera, value);

        public int RzSetGainG(IntPtr hCamera, int value) => Function<SetIntFunction>("RZ_SetGainG")(hCamera, value);

        public int RzSetGainB(IntPtr hCamera, int value) => Function<SetIntFunction>("RZ_SetGainB")(hCamera, value);

        public int RzSetFrameCallBack(IntPtr hCamera, DL_FRAMECALLBACK frameCallback, IntPtr context)
            => Function<FrameCallBackFunction>("RZ_SetFrameCallBack")(hCamera, frameCallback, context);

        public int RzStartView(IntPtr hCamera, string windowName, uint style, int x, int y, int width, int height, IntPtr parent, IntPtr menu)
            => Function<StartViewFunction>("RZ_StartView")(hCamera, windowName, style, x, y, width, height, parent, menu);

        public int RzStopView(IntPtr hCamera) => Function<HandleFunction>("RZ_StopView")(hCamera);

        /// <summary>
        /// RZ_SetDoAE and RZ_SetDoAWB share AutoFunction; the bool is marshalled as a 4-byte Win32
        /// BOOL by default.
        /// </summary>
        public int RzSetDoAe(IntPtr hCamera, bool enable, byte target, DL_AUTOCALLBACK callback, IntPtr context)
            => Function<AutoFunction>("RZ_SetDoAE")(hCamera, enable, target, callback, context);

        public int RzSetDoAwb(IntPtr hCamera, bool enable, byte target, DL_AUTOCALLBACK callback, IntPtr context)
            => Function<AutoFunction>("RZ_SetDoAWB")(hCamera, enable, target, callback, context);
    }
}
