/*
 * Code-behind of the print file view; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class PrintFileView
    {
        public PrintFileView()
        {
            InitializeComponent();
        }
    }
}
