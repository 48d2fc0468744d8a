/*
 * The code-behind for the borderless window that shows a GraphicParametersEditorViewModel with its
 * OK, Cancel and Reset commands.
 */
using System.Windows;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.Views
{
    /// <summary>
    /// Interaction logic for GraphicParametersEditorView.xaml
    /// </summary>
    public partial class GraphicParametersEditorView : ElveDex.Common.Controls.ModernWindowBorderless
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public GraphicParametersEditorView()
            : this(null)
        {
        }

        /// <summary>
        /// The base receives the view model first, and then InitializeComponent builds the XAML
        /// content. Null comes from the parameterless constructor.
        /// </summary>
        public GraphicParametersEditorView(GraphicParametersEditorViewModel viewModel) 
            : base(viewModel)
        {
            InitializeComponent();
        }

        #endregion
    }
}
