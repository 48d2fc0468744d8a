/*
 * Code-behind of the backstage tab view; InitializeComponent loads its XAML.
 */
namespace ElveDex.Backstage.UI.Views
{
    public partial class DefaultRibbonBackstageTabView
    {
        public DefaultRibbonBackstageTabView()
        {
            InitializeComponent();
        }
    }
}
