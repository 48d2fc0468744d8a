/*
 * Code-behind of the brightness and contrast parameters editor view; its constructor only loads
 * the view's XAML.
 */
namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for BrightnessContrastParametersEditorView.xaml
    /// </summary>
    public partial class BrightnessContrastParametersEditorView
    {
        public BrightnessContrastParametersEditorView()
        {
            InitializeComponent();
        }
    }
}
