namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Specifies which camera info value is shown as the name of a camera.
    /// </summary>
    public enum CameraDisplayName
    {
        FriendlyName,
        Model,
        SerialNumber,
        UserDefinedName
    }
}
