/*
 * Code-behind for the Help ribbon tab; it loads its XAML markup.
 */
namespace ElveDex.Views
{
    public partial class HelpRibbonTabView
    {
        public HelpRibbonTabView()
        {
            this.InitializeComponent();
        }
    }
}
