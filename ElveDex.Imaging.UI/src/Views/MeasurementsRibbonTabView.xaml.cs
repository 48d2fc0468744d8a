/*
 * Code-behind of the measurements ribbon tab; it only loads its XAML.
 */
namespace ElveDex.Imaging.UI.Views
{
    public partial class MeasurementsRibbonTabView
    {
        public MeasurementsRibbonTabView()
        {
            InitializeComponent();
        }
    }
}
