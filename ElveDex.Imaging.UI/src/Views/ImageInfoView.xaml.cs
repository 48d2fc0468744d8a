namespace ElveDex.Imaging.UI.Views
{
    /// <summary>
    /// Interaction logic for ImageInfoView.xaml
    /// </summary>
    public partial class ImageInfoView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageInfoView" /> class.
        /// </summary>
        public ImageInfoView()
        {
            // Controls named in the markup stay null until this returns.
            this.InitializeComponent();
        }
    }
}
