/*
 * Compares ToupCam.Instance values by their id alone, so hash-based collections treat entries with
 * equal ids as one camera.
 */
using System.Collections.Generic;

namespace ElveDex.Camera.Alverel.CCI
{
  public class InstanceEqualityComparer : IEqualityComparer<ToupCam.Instance>
  {
    public bool Equals(ToupCam.Instance x, ToupCam.Instance y)
    {
      return x.id.Equals(y.id);
    }

    public int GetHashCode(ToupCam.Instance obj)
    {
      return obj.id.GetHashCode();
    }
  }
}
