namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for GammaParametersEditorView.xaml
    /// </summary>
    public partial class GammaParametersEditorView
    {
        public GammaParametersEditorView()
        {
            InitializeComponent();
        }
    }
}
