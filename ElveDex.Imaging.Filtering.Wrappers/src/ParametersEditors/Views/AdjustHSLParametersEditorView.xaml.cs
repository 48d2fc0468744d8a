/*
 * Code-behind of the HSL parameters editor view; its constructor only loads the view's XAML.
 */
namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for AdjustHSLParametersEditorView.xaml
    /// </summary>
    public partial class AdjustHSLParametersEditorView
    {
        public AdjustHSLParametersEditorView()
        {
            InitializeComponent();
        }
    }
}
