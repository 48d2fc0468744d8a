using System.Windows;
using ElveDex.Imaging.UI.ViewModels;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.Toolkit;

namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for ManageCalibrationView.xaml
    /// </summary>
    public partial class ManageCalibrationView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManageCalibrationView"/> class.
        /// </summary>
        public ManageCalibrationView() :
            this(null)
        {

        }

        /// <summary>
        /// The parameterless constructor forwards null, so viewModel may be null here.
        /// </summary>
        public ManageCalibrationView(ManageCalibrationViewModel viewModel)
            : base(viewModel)
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// This is necessary here because xceed datagrid don't support IEditableObject properly
        /// </summary>
        private void CellLostFocusHandler(object sender, RoutedEventArgs e)
        {
            // Only focus loss from an AutoSelectTextBox commits the row; focus changes from other
            // elements are ignored.
            if (!(e.OriginalSource is AutoSelectTextBox))
            {
                return;
            }

            var row = (DataRow)DataGrid.GetContainerFromItem(DataGrid.CurrentItem);
            // The row is null when the current item has no generated container, and EndEdit runs
            // only while an edit is open.
            if ((row != null) && (row.IsBeingEdited))
            {
                row.EndEdit();
            }
        }
    }
}
