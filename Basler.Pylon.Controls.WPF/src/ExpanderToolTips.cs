using System.Windows;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Is the tool tips of an <c>Expander</c> in the parameter tree view.
    /// </summary>
    internal static class ExpanderToolTips
    {
        /// <summary>Dependency property for the tool tip string of the expand button.</summary>
        public static readonly DependencyProperty ExpandButtonTooltipProperty =
            DependencyProperty.RegisterAttached(
                "ExpandButtonTooltip",
                typeof (string),
                typeof (ExpanderToolTips),
                new PropertyMetadata(string.Empty));

        /// <summary>Dependency property for the tool tip string of the content part.</summary>
        public static readonly DependencyProperty ContentTooltipProperty =
            DependencyProperty.RegisterAttached(
                "ContentTooltip",
                typeof (string),
                typeof (ExpanderToolTips),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Get the tool tip string of the expand button for an <c>Expander</c>.
        /// </summary>
        /// <param name="obj">
        /// The <c>Expander</c> element to get the expand button tool tip string from.
        /// </param>
        /// <returns>The tool tip string of the expand button.</returns>
        public static string GetExpandButtonTooltip(DependencyObject obj)
        {
            // Returns the empty string when no value was set on this element, because the property
            // is registered with an empty-string default.
            return (string) obj.GetValue(ExpandButtonTooltipProperty);
        }

        /// <summary>
        /// Set the tool tip string of the expand button for an <c>Expander</c>.
        /// </summary>
        /// <param name="obj">
        /// The <c>Expander</c> element to set the expand button tool tip string for.
        /// </param>
        /// <param name="value">The tool tip string of the expand button.</param>
        public static void SetExpandButtonTooltip(DependencyObject obj, string value)
        {
            // This is an attached property, so any DependencyObject can carry the value, not only
            // an Expander.
            obj.SetValue(ExpandButtonTooltipProperty, value);
        }

        /// <summary>
        /// Get the tool tip string of the content part for an <c>Expander</c>.
        /// </summary>
        /// <param name="obj">
        /// The <c>Expander</c> element to get the content tool tip string from.
        /// </param>
        /// <returns>The tool tip string of the <c>Expander</c>'s content part.</returns>
        public static string GetContentTooltip(DependencyObject obj)
        {
            // The cast does not fail when no value was set, because the registered default is a
            // string.
            return (string) obj.GetValue(ContentTooltipProperty);
        }

        /// <summary>
        /// Set the tool tip string of the content part for an <c>Expander</c>.
        /// </summary>
        /// <param name="obj">
        /// The <c>Expander</c> element to set the content tool tip string for.
        /// </param>
        /// <param name="value">The tool tip string of the <c>Expander</c>'s content part.</param>
        public static void SetContentTooltip(DependencyObject obj, string value)
        {
            // Setting null stores null. The empty-string default is not applied in that case.
            obj.SetValue(ContentTooltipProperty, value);
        }
    }
}
