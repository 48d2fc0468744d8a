/*
 * Code-behind of the save file view; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class SaveFileView
    {
        public SaveFileView()
        {
            InitializeComponent();
        }
    }
}
