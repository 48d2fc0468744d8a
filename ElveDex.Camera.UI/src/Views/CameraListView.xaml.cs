namespace ElveDex.Camera.UI.Views
{
    using Catel.Windows.Controls;

    /// <summary>
    /// The dockable camera list; renaming edits a camera's name in place.
    /// </summary>
    public partial class CameraListView : UserControl
    {
        public CameraListView()
        {
            this.InitializeComponent();
        }
    }
}
