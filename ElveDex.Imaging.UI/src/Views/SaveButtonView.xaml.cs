/*
 * Code-behind of the save button view; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class SaveButtonView
    {
        public SaveButtonView()
        {
            InitializeComponent();
        }
    }
}
