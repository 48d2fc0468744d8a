namespace Basler.Pylon.Controls.WPF.Common
{
    using System.Windows;

    /// <summary>
    /// Constants used for Pylon controls.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// A limit on the control size which defines if additional information (property modifier) should be displayed or not.
        /// </summary>
        public const double MinWidthToShowModifier = 250.0;

        /// <summary>
        /// A standard icon size in pixels.
        /// </summary>
        public const double ParameterIconWidth = 32.0;

        /// <summary>
        /// A size of numeric value TextBox element.
        /// </summary>
        public const double NumericValueTextBoxWidth = 80.0;

        /// <summary>
        /// A size of boolean value ComboBox element.
        /// </summary>
        public const double BooleanValueComboBoxWidth = 80.0;

        /// <summary>
        /// A maximum buffer count for single shot stream grabber.
        /// </summary>
        public const int StreamGrabberSingleShotMaxBufferCount = 2;

        /// <summary>
        /// A maximum buffer count for sequenced grabbing.
        /// </summary>
        public const int StreamGrabberSequenceShotMaxBufferCount = 5;

        /// <summary>
        /// A default float number display precision.
        /// </summary>
        public const int DefaultFloatDisplayPrecision = 4;

        /// <summary>
        /// Default category.
        /// </summary>
        public const string DefaultCategory = "Basler";

        /// <summary>
        /// Margin for value with the unit enums or with any unit.
        /// </summary>
        public static readonly Thickness ValueMargin = new Thickness(3, 0, 0, 0);
    }
}
