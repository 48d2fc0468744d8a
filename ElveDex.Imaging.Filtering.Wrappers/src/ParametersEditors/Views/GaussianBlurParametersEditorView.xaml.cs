/*
 * Code-behind of the Gaussian blur parameters editor view; its constructor only loads the view's
 * XAML.
 */
namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for GaussianBlurParametersEditorView.xaml
    /// </summary>
    public partial class GaussianBlurParametersEditorView
    {
        public GaussianBlurParametersEditorView()
        {
            InitializeComponent();
        }
    }
}
