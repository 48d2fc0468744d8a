namespace Basler.Pylon.Controls.WPF.Behaviors
{
    /// <summary>
    /// Represents the mode determining which decimal seaparator character is used.
    /// </summary>
    public enum DecimalKeyInputMode
    {
        /// <summary>
        /// Determines that the application using the control decides on the decimal separator character.
        /// </summary>
        Native,
        /// <summary>
        /// The number decimal separator character is used.
        /// </summary>
        DecimalSeparator
    }
}
