namespace Basler.Pylon.Controls.WPF.Primitives
{
    /// <summary>
    /// Represents position of the pin button that correponds to channels orientation.
    /// </summary>
    public enum PositionPinButton
    {
        /// <summary>
        /// Pin button is on the bottom of both handles (vertical orientation).
        /// </summary>
        Bottom,

        /// <summary>
        /// Pin button is on the right of both handles (horizontal orientation).
        /// </summary>
        Right,

        /// <summary>
        /// Same as <see cref="Bottom"/>.
        /// </summary>
        Left = Bottom
    }
}
