/*
 * Code-behind of the ribbon tab view; InitializeComponent loads its XAML.
 */
namespace ElveDex.Backstage.UI.Views
{
    public partial class DefaultRibbonTabView
    {
        public DefaultRibbonTabView()
        {
            InitializeComponent();
        }
    }
}
