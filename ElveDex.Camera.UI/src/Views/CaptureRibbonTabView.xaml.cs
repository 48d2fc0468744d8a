namespace ElveDex.Camera.UI.Views
{
    using Fluent;

    /// <summary>
    /// The Capture tab: preview, camera settings, snapshots and recording of the current camera.
    /// </summary>
    public partial class CaptureRibbonTabView : RibbonTabItem
    {
        public CaptureRibbonTabView()
        {
            this.InitializeComponent();
        }
    }
}
