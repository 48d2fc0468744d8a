/*
 * Code-behind of the format ribbon tab; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class FormatRibbonTabView
    {
        public FormatRibbonTabView()
        {
            InitializeComponent();
        }
    }
}
