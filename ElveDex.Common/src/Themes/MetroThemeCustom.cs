/*
 * Supplies an AvalonDock theme whose styles come from a XAML resource dictionary inside the
 * ElveDex.Common assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using Xceed.Wpf.AvalonDock.Themes;

namespace ElveDex.Common.Themes {
	public class MetroThemeCustom : Xceed.Wpf.AvalonDock.Themes.Theme {

		/// <summary>
		/// The relative component URI resolves against the ElveDex.Common assembly, so that XAML
		/// file must be built into it as a resource.
		/// </summary>
		public override Uri GetResourceUri() {
            return new Uri("/ElveDex.Common;component/Themes/MetroThemeCustom.xaml", System.UriKind.Relative);
		}

	}
}
