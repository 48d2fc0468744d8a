namespace ElveDex.Camera.UI.Views
{
    using System.Windows;

    /// <summary>
    /// Short notice that shows its DataContext, the message text.
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow()
        {
            this.InitializeComponent();
        }
    }
}
