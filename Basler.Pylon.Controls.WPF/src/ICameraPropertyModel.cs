namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// The camera info shown for a camera.
    /// </summary>
    public interface ICameraPropertyModel
    {
    }
}
