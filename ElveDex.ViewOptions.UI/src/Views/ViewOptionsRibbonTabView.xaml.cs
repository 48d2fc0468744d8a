/*
 * Code-behind of the view options ribbon tab; it only loads its XAML.
 */
namespace ElveDex.ViewOptions.UI.Views
{
    public partial class ViewOptionsRibbonTabView
    {
        public ViewOptionsRibbonTabView()
        {
            InitializeComponent();
        }
    }
}
