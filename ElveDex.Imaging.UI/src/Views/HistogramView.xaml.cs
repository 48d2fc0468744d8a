using Catel.Windows.Controls;

namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for HistogramView.xaml
    /// </summary>
    public partial class HistogramView : UserControl
    {
		/// <summary>
		/// Catel UserControl, which resolves its view model by convention.
		/// </summary>
		public HistogramView()
		{
			InitializeComponent();
		}
    }
}
