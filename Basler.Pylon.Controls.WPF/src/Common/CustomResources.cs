/*
 * Supplies static ComponentResourceKey values that XAML and code use to look up shared styles for
 * text boxes, check boxes, combo boxes, scroll viewers, buttons and three kinds of text. Each
 * getter builds a new key from this type and a fixed string id. Keys compare by type and id, so
 * separate instances still find the same resource.
 */
using System.Windows;

namespace Basler.Pylon.Controls.WPF.Common
{
    public class CustomResources
    {
        /// <summary>
        /// The string id must match the ResourceId used where the style is declared, or lookups
        /// with this key find nothing.
        /// </summary>
        public static ComponentResourceKey TextBoxStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "TextBoxStyleKey");
            }
        }

        public static ComponentResourceKey CheckBoxStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "CheckBoxStyleKey");
            }
        }

        public static ComponentResourceKey ComboBoxStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof (CustomResources), "ComboBoxStyleKey");
            }
        }

        public static ComponentResourceKey ScrollViewerStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "ScrollViewerStyleKey");
            }
        }

        public static ComponentResourceKey ButtonStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "ButtonStyleKey");
            }
        }

        public static ComponentResourceKey NormalTextStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "NormalTextStyleKey");
            }
        }

        /// <summary>
        /// The three text keys follow the same pattern, so a new style key needs a unique id paired
        /// with this type.
        /// </summary>
        public static ComponentResourceKey TitleTextStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "TitleTextStyleKey");
            }
        }

        public static ComponentResourceKey HeadlineTextStyleKey
        {
            get
            {
                return new ComponentResourceKey(typeof(CustomResources), "HeadlineTextStyleKey");
            }
        }
    }
}
