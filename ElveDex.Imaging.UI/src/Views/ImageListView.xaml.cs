namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageListView.xaml
    /// </summary>
    public partial class ImageListView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageListView" /> class.
        /// </summary>
        public ImageListView()
        {
            // Controls named in the markup stay null until this returns.
            this.InitializeComponent();
        }
    }

}
