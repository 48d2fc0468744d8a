/*
 * Unlike the two window views, this is a Catel UserControl that takes a
 * ResizeParametersEditorViewModel.
 */
using Catel.Windows.Controls;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for ResizeParametersEditorView.xaml
    /// </summary>
    public partial class ResizeParametersEditorView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public ResizeParametersEditorView()
            : this(null)
        {
        }

        /// <summary>
        /// The view model goes to the Catel UserControl base before the XAML loads. The
        /// parameterless constructor supplies null.
        /// </summary>
        public ResizeParametersEditorView(ResizeParametersEditorViewModel viewModel) 
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion
    }
}
