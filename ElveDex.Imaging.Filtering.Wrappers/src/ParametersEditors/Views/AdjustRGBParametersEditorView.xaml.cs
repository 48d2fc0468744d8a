/*
 * Code-behind of the RGB parameters editor view; its constructor only loads the view's XAML.
 */
namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for AdjustRGBParametersEditorView.xaml
    /// </summary>
    public partial class AdjustRGBParametersEditorView
    {
        public AdjustRGBParametersEditorView()
        {
            InitializeComponent();
        }
    }
}
