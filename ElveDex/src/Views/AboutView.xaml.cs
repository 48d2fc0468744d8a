/*
 * Code-behind for the about view; it only loads its XAML content.
 */
namespace ElveDex.Views
{
    public partial class AboutView
    {
        public AboutView()
        {
            this.InitializeComponent();
        }
    }
}
