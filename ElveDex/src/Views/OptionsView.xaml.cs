/*
 * Code-behind for the options view; it only loads its XAML content.
 */
namespace ElveDex.Views
{
    public partial class OptionsView
    {
        public OptionsView()
        {
            this.InitializeComponent();
        }
    }
}
