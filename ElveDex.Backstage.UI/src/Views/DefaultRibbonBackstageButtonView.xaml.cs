/*
 * Code-behind of the backstage button view; InitializeComponent loads its XAML.
 */
namespace ElveDex.Backstage.UI.Views
{
    public partial class DefaultRibbonBackstageButtonView
    {
        public DefaultRibbonBackstageButtonView()
        {
            InitializeComponent();
        }
    }
}
