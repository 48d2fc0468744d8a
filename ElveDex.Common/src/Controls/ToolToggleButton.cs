/*
 * A Fluent ribbon toggle button driven by an IToolSwitch. Its checked state is bound to the
 * switch's IsActive, and it stays disabled while no switch is assigned. Assigning ToolSwitch makes
 * IsEnabled re-coerce, so the enabled state follows the new value.
 */
namespace ElveDex.Common.Controls
{
	using System.Diagnostics.Contracts;
	using System.Windows;
	using System.Windows.Data;
	using Fluent;
	using Tools;

	public class ToolToggleButton : ToggleButton
	{
		public static readonly DependencyProperty ToolSwitchProperty =
			DependencyProperty.Register("ToolSwitch", typeof(IToolSwitch), typeof(ToolToggleButton), new PropertyMetadata(null, OnToolInfoChanged));
		public ToolToggleButton()
		{
			// The binding source is the button itself, so the path follows ToolSwitch when it is
			// replaced; while ToolSwitch is null the path cannot resolve.
			Binding binding = new Binding("ToolSwitch.IsActive") { Source = this };
			this.SetBinding(IsCheckedProperty, binding);
		}

		#region Public properties

		public IToolSwitch ToolSwitch
		{
			get
			{
				return (IToolSwitch)this.GetValue(ToolSwitchProperty);
			}

			set
			{
				this.SetValue(ToolSwitchProperty, value);
			}
		}

		protected override bool IsEnabledCore
		{
			get
			{
				// WPF reads IsEnabledCore only while coercing IsEnabled, which is why
				// OnToolInfoChanged calls CoerceValue.
				return this.ToolSwitch != null && base.IsEnabledCore;
			}
		}

		#endregion

		#region Private methods

		protected virtual void OnToolInfoChanged(DependencyPropertyChangedEventArgs e)
		{
			Contract.Requires(e != null);

			this.CoerceValue(IsEnabledProperty);
		}

		private static void OnToolInfoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ToolToggleButton)d).OnToolInfoChanged(e);
		}

		#endregion
	}
}
