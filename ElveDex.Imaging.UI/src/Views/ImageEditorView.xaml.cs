/*
 * Code-behind that exposes a settable AvalonDock LayoutDocument and has Catel scan the view type
 * for properties to subscribe to.
 */
using Catel.MVVM.Views;

namespace ElveDex.Imaging.UI.Views
{
    using Xceed.Wpf.AvalonDock.Layout;

    /// <summary>
    /// Interaction logic for ImageEditorView.xaml.
    /// </summary>
    public partial class ImageEditorView
    {
        #region Properties

        public LayoutDocument LayoutDocument { get; set; }

        #endregion

        static ImageEditorView()
        {
           // Being in the static constructor, this scan runs once per type, before the first
           // instance is built.
           ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(ImageEditorView));
        }

        public ImageEditorView()
        {            
            this.InitializeComponent();
        }
    }
}
