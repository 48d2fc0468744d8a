/*
 * Wraps a native toupcam handle so that the runtime closes it once, through Toupcam_Close, when
 * the wrapper is disposed or finalized. Because the base class treats 0 and -1 as invalid, a
 * wrapper holding either value is never passed to the native close.
 */
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ElveDex.Camera.Alverel.CCI
{
  public class SafeHToupCamHandle : SafeHandleZeroOrMinusOneIsInvalid
  {

    [DllImport("toupcam.dll", EntryPoint = "Toupcam_Close", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    private static extern void Toupcam_Close(System.IntPtr h);

    /// <summary>
    /// Passing true makes this wrapper own the handle, so releasing it runs ReleaseHandle.
    /// </summary>
    public SafeHToupCamHandle()
      : base(true)
    {
    }

    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
    protected override bool ReleaseHandle()
    {
      ElveDex.Camera.Alverel.CCI.SafeHToupCamHandle.Toupcam_Close(this.handle);
      // The native close returns nothing, so release is always reported as successful.
      return true;
    }

    
  }
}
