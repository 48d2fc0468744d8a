/*
 * Tells a view model implementing IVisibilityAware whether this view is shown, by forwarding each
 * IsVisible change to it.
 */
using System.Windows;
using ElveDex.Common.ViewModels;

namespace ElveDex.Imaging.UI.Views.FileTypeOptions
{
    /// <summary>
    /// Interaction logic for TiffOptionsView.xaml
    /// </summary>
    public partial class TiffOptionsView
    {
        public TiffOptionsView()
        {
            this.InitializeComponent();

            IsVisibleChanged += OnIsVisibleChanged;
        }

        /// <summary>
        /// Fires on both show and hide; a DataContext that is null or not IVisibilityAware is
        /// skipped.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            (DataContext as IVisibilityAware)?.SetVisibility(IsVisible);
        }
    }
}
