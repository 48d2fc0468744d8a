using System.Windows;
using Catel.Windows.Controls;

namespace ElveDex.VideoPlayer.UI.Views
{
	public partial class VideoListView : UserControl
	{
		public VideoListView()
		{
			// Loads the XAML tree: the list of videos in the root grid.
			InitializeComponent();
		}
	}
}
