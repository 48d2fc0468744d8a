/*
 * Shows a chosen color in a border and keeps it in step with an inner color gallery. SelectedColor
 * binds two-way by default, and a change from either side updates the border background; a null
 * color is ignored and leaves the display unchanged.
 */
namespace ElveDex.Imaging.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	/// <summary>
	/// Interaction logic for DropDownColorPicker.xaml
	/// </summary>
	public partial class DropDownColorPicker : UserControl
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
			"SelectedColor",
			typeof(Color?),
			typeof(DropDownColorPicker),
			new FrameworkPropertyMetadata(
				null,
				FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				SelectedColorChanged));

		public DropDownColorPicker()
		{
			this.InitializeComponent();
		}

		public Color? SelectedColor
		{
			get => (Color?)this.GetValue(SelectedColorProperty);
			set => this.SetValue(SelectedColorProperty, value);
		}

		/// <summary>
		/// Static dependency property callback that forwards to the instance method.
		/// </summary>
		private static void SelectedColorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var dropDownColorPicker = ((DropDownColorPicker)dependencyObject);
			dropDownColorPicker.SelectedColorChanged();
		}

		private void SelectedColorChanged()
		{
			// Null leaves both the gallery and the border unchanged.
			if (!this.SelectedColor.HasValue)
			{
				return;
			}

			Color selectedColor = this.SelectedColor.Value;

			this.ColorGalleryStandard.SelectedColor = selectedColor;
			this.Border.Background = new SolidColorBrush(selectedColor);
		}

		private void ColorGalleryStandard_OnSelectedColorChanged(object sender, RoutedEventArgs e)
		{
			if (!this.ColorGalleryStandard.SelectedColor.HasValue)
			{
				return;
			}

			Color? selectedColor = this.ColorGalleryStandard.SelectedColor;

			this.Border.Background = new SolidColorBrush(selectedColor.Value);
			// This triggers SelectedColorChanged, which writes the same color back to the gallery.
			// The callback only fires when the value actually differs, so the two updates do not
			// loop.
			this.SelectedColor = selectedColor;
		}
	}
}
