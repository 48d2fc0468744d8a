namespace ElveDex.Imaging.UI.Views
{
    using ViewModels;

    /// <summary>
    /// Interaction logic for MultySaveView.xaml
    /// </summary>
    public partial class MultySaveView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultySaveView"/> class.
        /// </summary>
        public MultySaveView() :
            this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultySaveView"/> class.
        /// </summary>
        /// <param name="viewModel">the view model</param>
        public MultySaveView(MultySaveViewModel viewModel) :
            base(viewModel)
        {
            // The parameterless constructor passes null, so the view model may be null. The markup
            // loads after the base constructor has run.
            InitializeComponent();
        }
    }
}
