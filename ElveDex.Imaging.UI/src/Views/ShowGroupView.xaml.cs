/*
 * Code-behind of the show group view; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class ShowGroupView
    {
        public ShowGroupView()
        {
            InitializeComponent();
        }
    }
}
