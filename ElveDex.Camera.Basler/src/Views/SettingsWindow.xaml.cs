/*
 * Code-behind for the camera settings window, linking its parameter tree to its documentation
 * panel.
 */
namespace ElveDex.Camera.Basler.Views
{
    using System.Linq;
    using System.Windows.Data;

    using global::Basler.Pylon.Controls.WPF;

    using Catel.MVVM;

    using ElveDex.Common.Controls;

    public partial class SettingsWindow : ModernWindowBorderless
    {
        public SettingsWindow() : base(null)
        {
            this.InitializeComponent();

            // Single throws unless Root holds exactly one of each control as a direct child.
            var parameterTree = this.Root.Children.OfType<ParameterTreeControl>().Single();
            var documentationControl = this.Root.Children.OfType<DocumentationControl>().Single();

            // The documentation panel shows the tree's current Parameter value and follows it as
            // it changes.
            documentationControl.SetBinding(
                DocumentationControl.ParameterProperty,
                new Binding { Path = new System.Windows.PropertyPath(ParameterTreeControl.ParameterProperty), Source = parameterTree });
        }
    }
}
