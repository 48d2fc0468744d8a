namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Marks a parameter control that shows one concrete parameter type.
    /// </summary>
    public interface IConcreteParameterControl
    {
    }
}
