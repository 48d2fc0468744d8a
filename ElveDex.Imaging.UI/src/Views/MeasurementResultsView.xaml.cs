using Xceed.Wpf.DataGrid;

namespace ElveDex.Imaging.UI.Views
{
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;

    using Catel.IoC;
    using Catel.Messaging;

    using ElveDex.Common.Messages;
    using ElveDex.Imaging.Models;

    /// <summary>
    /// Interaction logic for MeasurementResultsView.xaml
    /// </summary>
    public partial class MeasurementResultsView
    {     
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementResultsView"/> class.
        /// </summary>
        public MeasurementResultsView()
        {
            InitializeComponent();

            // Lets a change of active document clear the selection in this grid.
            var mediator = ServiceLocator.Default.ResolveType<IMessageMediator>();
            mediator.Register<ActiveDocumentChangedMessage>(this, this.OnActiveDocumentChanged);            
        }

        /// <summary>
        /// This is needed to filter all invalid dataitems
        /// </summary>
        private void CvsMeasurements_OnFilter(object sender, FilterEventArgs e)
        {
            // Items that do not implement IMeasurement stay in the source but are hidden from the
            // grid.
            e.Accepted = e.Item is IMeasurement;         
        }

        /// <summary>
        /// This is necessary to fix white background behind selected measurments
        /// </summary>
        private void _dataGrid_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The row selector pane comes from the grid template, so it can only be found after
            // Loaded; if it is absent, nothing changes.
            var panel = TreeHelper.FindVisualChild<RowSelectorPane>(this._dataGrid);
            if (panel != null)
            {
                panel.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
            }
        }

        private void OnActiveDocumentChanged(ActiveDocumentChangedMessage message)
        {
            // A message with no data leaves the current selection as it is.
            if (message.Data == null)
            {
                return;
            }
            if (_dataGrid != null)
            {
                // Setting -1 clears the selection, so no measurement from the previous document
                // stays selected.
                _dataGrid.SelectedIndex = -1;
            }
        }
    }
}
