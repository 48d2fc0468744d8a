/*
 * Code-behind of the views group; it only loads its XAML.
 */
namespace ElveDex.ViewOptions.UI.Views
{
    public partial class ViewsGroupView
    {
        public ViewsGroupView()
        {
            InitializeComponent();
        }
    }
}
