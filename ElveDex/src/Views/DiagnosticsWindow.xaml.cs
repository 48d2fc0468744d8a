/*
 * Code-behind for the diagnostics window; it just loads its XAML.
 */
namespace ElveDex.Views
{
    public partial class DiagnosticsWindow
    {
        public DiagnosticsWindow()
        {
            this.InitializeComponent();
        }
    }
}
