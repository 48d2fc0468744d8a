namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// The context menu commands of a camera.
    /// </summary>
    public interface ICameraContextMenuModel
    {
    }
}
