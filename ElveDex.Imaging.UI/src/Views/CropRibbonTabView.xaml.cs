/*
 * Ribbon tab view for cropping that sets itself to collapsed once loaded, so it stays hidden until
 * something else changes its Visibility.
 */
using System.Windows;
using Fluent;

namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for CropRibbonTabView.xaml
    /// </summary>
    public partial class CropRibbonTabView : RibbonTabItem
    {
        public CropRibbonTabView()
        {
            InitializeComponent();
            Loaded += CropRibbonTabView_Loaded;
        }

        private void CropRibbonTabView_Loaded(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
