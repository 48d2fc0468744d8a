namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// A numeric parameter model that can step its value.
    /// </summary>
    public interface INumericParameter
    {
        void SmallIncrement();

        void SmallDecrement();
    }
}
