/*
 * The code-behind for a borderless window that receives a
 * FilterParametersEditorWithPreviewViewModel through its base class.
 */
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for FilterParametersEditorWithPreviewView.xaml
    /// </summary>
    public partial class FilterParametersEditorWithPreviewView : ElveDex.Common.Controls.ModernWindowBorderless
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public FilterParametersEditorWithPreviewView()
            :this(null)
        {
        }

        /// <summary>
        /// The view model reaches the base window before InitializeComponent loads the XAML. The
        /// parameterless constructor passes null here.
        /// </summary>
        public FilterParametersEditorWithPreviewView(FilterParametersEditorWithPreviewViewModel viewModel) 
            : base(viewModel)
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
