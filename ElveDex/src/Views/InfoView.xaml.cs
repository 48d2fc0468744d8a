/*
 * Code-behind for the info view; it only loads its XAML content.
 */
namespace ElveDex.Views
{
    public partial class InfoView
    {
        public InfoView()
        {
            this.InitializeComponent();
        }
    }
}
