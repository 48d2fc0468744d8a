/*
 * Wraps a Win32 module handle so the loaded library is freed when the handle is disposed or
 * finalized: LoadLibraryEx returns it through marshaling, GetProcAddress resolves exports through
 * it, and ReleaseHandle calls FreeLibrary.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
	[SuppressUnmanagedCodeSecurity]
	[HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
	public class SafeLibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
        /// <summary>
        /// A failed load yields a zero, hence invalid, handle; SetLastError keeps the error code
        /// readable through Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryEx", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern SafeLibraryHandle LoadLibraryEx(
			string   libFilename,
			IntPtr   reserved,
			int      flags);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", CharSet = CharSet.Unicode)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static extern bool FreeLibrary(
			IntPtr hModule);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        public static extern IntPtr GetProcAddress(
            SafeLibraryHandle hModule,
            string procedureName);

        /// <summary>
        /// Passing true makes this handle own the module, so ReleaseHandle runs on release.
        /// </summary>
        internal SafeLibraryHandle() : base(true) { }

        protected override bool ReleaseHandle()
        {
            return FreeLibrary(handle);
        }
	}
}
