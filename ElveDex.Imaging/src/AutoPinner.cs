/*
 * Pins an object in memory so its address stays fixed until Dispose releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Imaging {
  internal class AutoPinner : IDisposable {
    public AutoPinner(object obj) { _pinned = GCHandle.Alloc(obj, GCHandleType.Pinned); }

    public void Dispose() { _pinned.Free(); }

    public static implicit operator IntPtr(AutoPinner ap) { return ap._pinned.AddrOfPinnedObject(); }

    private GCHandle _pinned;
  }
}
