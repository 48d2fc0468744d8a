using Fluent;

namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for ExportFileView.xaml
    /// </summary>
    public partial class ExportFileView : BackstageTabItem
    {
        /// <summary>
        /// Backstage page registered as Export in the module.
        /// </summary>
        public ExportFileView()
        {
            InitializeComponent();
        }
    }
}
