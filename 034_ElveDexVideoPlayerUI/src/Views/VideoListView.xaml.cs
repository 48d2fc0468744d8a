using System.Windows;
using Catel.Windows.Controls;

namespace ElveDex.VideoPlayer.UI.Views
{
	public partial class VideoListView : UserControl
	{
		public VideoListView()
		{
			// Loads the XAML tree, which holds only an empty root grid.
			InitializeComponent();
		}
	}
}
