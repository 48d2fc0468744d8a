/*
 * A tree view item that ignores the numeric keypad plus and minus keys, which TreeViewItem uses to
 * expand and collapse. It also swallows bring-into-view requests, so focusing or selecting an item
 * does not scroll the surrounding view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	[DesignTimeVisible(false)]
	public class EnhancedTreeViewItem : TreeViewItem
	{
		public EnhancedTreeViewItem()
		{
			this.RequestBringIntoView += OnRequestBringIntoView;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Add:
				case Key.Subtract:
					break;
				default:
					base.OnKeyDown(e);
					break;
			}
		}

		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is EnhancedTreeViewItem;
		}

		/// <summary>
		/// Nested items get this same type, so they behave the same way.
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new EnhancedTreeViewItem();
		}

		private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}
	}
}
