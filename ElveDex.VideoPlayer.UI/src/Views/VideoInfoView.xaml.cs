using Catel.Windows.Controls;

namespace ElveDex.VideoPlayer.UI.Views
{
	/// <summary>
	/// Shows a <see cref="ViewModels.VideoInfoViewModel"/> in the info pane.
	/// </summary>
	public partial class VideoInfoView : UserControl
	{
		public VideoInfoView()
		{
			InitializeComponent();
		}
	}
}
