/*
 * Reports fixed DpiX and DpiY values, which are 96 by 96 unless the constructor is given others.
 */
using System.Windows;

namespace ElveDex.Imaging {
  public class DpiConvertedImage : ChainedBitmap {
    private readonly double dpiX;
    private readonly double dpiY;

    public DpiConvertedImage() : this(96, 96) {
    }

    public DpiConvertedImage(double dpiX, double dpiY) {
      this.dpiX = dpiX;
      this.dpiY = dpiY;
    }

    public override double DpiX {
      get { return dpiX; }
    }

    public override double DpiY {
      get { return dpiY; }
    }

    /// <summary>
    /// Supplies the blank instance that Freezable cloning starts from, and it starts at 96 by 96.
    /// </summary>
    protected override Freezable CreateInstanceCore() { return new DpiConvertedImage(); }
  }
}
