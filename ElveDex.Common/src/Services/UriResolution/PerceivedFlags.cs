/*
 * Combinable bit flags; for example, Hardcoded | NativeSupport equals 6.
 */
using System;

namespace ElveDex.Common.Services.UriResolution
{
  [Flags]
  public enum PerceivedFlags
  {
    Undefined = 0,
    Softcoded = 1,
    Hardcoded = 2,
    NativeSupport = 4,
    GdiPlus = 16,
    WindowsMediaSdk = 32,
    ZipFolder = 64
  }
}
