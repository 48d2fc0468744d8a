/*
 * Code-behind of the zoom group; it only loads its XAML.
 */
namespace ElveDex.ViewOptions.UI.Views
{
    public partial class ZoomGroupView
    {
        public ZoomGroupView()
        {
            InitializeComponent();
        }
    }
}
