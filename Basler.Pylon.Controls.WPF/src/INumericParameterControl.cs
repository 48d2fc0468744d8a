namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Marks a parameter control that shows a numeric parameter.
    /// </summary>
    public interface INumericParameterControl
    {
    }
}
