/*
 * Provides resource keys for theme resources such as a content margin, title and header styles, a
 * separator brush, list box selection and item styles, and a font size. Each key pairs the
 * BackstageStyles type with a string id, so XAML and code can find the same resource in a theme
 * dictionary.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;

namespace ElveDex.Common.Themes {
    public static class BackstageStyles {
        
        /// <summary>
        /// Each getter builds a new key on every call. ComponentResourceKey compares by type and
        /// resource id, so separate instances still resolve to the same resource.
        /// </summary>
        public static ResourceKey BackstageContentMarginKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "BackstageContentMargin"); }
        }
        
 
        public static ResourceKey BackstageContentTitleStyleKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "BackstageContentTitleStyle"); }
        }
 
        public static ResourceKey BackstageHeader1StyleKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "BackstageHeader1Style"); }
        }
 
        public static ResourceKey BackstageHeader2StyleKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "BackstageHeader2Style"); }
        }
       
 
        public static ResourceKey BackstageContentSeparatorBrushKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "BackstageContentSeparatorBrush"); }
        }
        
 
        public static ResourceKey ListBoxSelectionBackgroundBrushKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "ListBoxSelectionBackgroundBrush"); }
        }
        
 
        public static ResourceKey ListBoxItemStyleKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "ListBoxItemStyle"); }
        }
        
 
        public static ResourceKey PlacesFontSizeKey {
            get { return new ComponentResourceKey(typeof(BackstageStyles), "PlacesFontSize"); }
        }
    }
}
