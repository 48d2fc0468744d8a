/*
 * Code-behind for the video preview panel that only loads its markup.
 */
namespace ElveDex.Camera.UI.Views
{
    using Catel.Windows.Controls;

    public partial class VideoPreviewPanelView : UserControl
    {
        public VideoPreviewPanelView()
        {
            this.InitializeComponent();
        }
    }
}
