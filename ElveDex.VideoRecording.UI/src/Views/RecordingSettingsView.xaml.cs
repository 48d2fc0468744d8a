/*
 * Code-behind for the recording settings window, which hands its view model to the borderless
 * window base.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ElveDex.VideoRecording.UI.ViewModels;
using ElveDex.Common.Controls;

namespace ElveDex.VideoRecording.UI.Views {
	/// <summary>
	/// Interaction logic for RecordingSettingsView.xaml
	/// </summary>
	public partial class RecordingSettingsView : ModernWindowBorderless {
		public RecordingSettingsView( RecordingSettingsViewModel viewModel ) : base( viewModel ) {
			// Creates the controls declared in the XAML markup for this window.
			InitializeComponent();
		}
	}
}
