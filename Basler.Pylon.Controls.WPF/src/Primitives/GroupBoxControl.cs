/*
 * A content control with a Title string and an IsTitleVisible flag, true by default, for its
 * template to show. The static constructor makes WPF look up a default style keyed by this type,
 * so its look comes from a theme style rather than code.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Basler.Pylon.Controls.WPF.Primitives
{
	public class GroupBoxControl : ContentControl
	{
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title",
										typeof(string),
										typeof(GroupBoxControl),
										new PropertyMetadata(null));

		public static readonly DependencyProperty IsTitleVisibleProperty =
			DependencyProperty.Register("IsTitleVisible",
										typeof(bool),
										typeof(GroupBoxControl),
										new PropertyMetadata(true));

		static GroupBoxControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupBoxControl), new FrameworkPropertyMetadata(typeof(GroupBoxControl)));
		}

		/// <summary>
		/// The Category attribute groups this property under that name in a designer's property
		/// grid.
		/// </summary>
		[Category("Basler")]
		public string Title
		{
			get
			{
				return (string)GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		[Category("Basler")]
		public bool IsTitleVisible
		{
			get
			{
				return (bool)GetValue(IsTitleVisibleProperty);
			}
			set
			{
				SetValue(IsTitleVisibleProperty, value);
			}
		}
	}
}
