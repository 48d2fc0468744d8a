/*
 * Code-behind for the open-file view; it just loads its XAML.
 */
namespace ElveDex.Views
{
    public partial class OpenFileView
    {
        public OpenFileView()
        {
            this.InitializeComponent();
        }
    }
}
