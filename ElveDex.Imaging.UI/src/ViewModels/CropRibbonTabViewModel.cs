/*
 * Shows the crop ribbon tab only while the crop tool is the active tool of the shared image-editor
 * tool box, and brings that tab to the front when the crop tool becomes active. The constructor
 * subscribes twice to the same shared tool-box stream. One subscription keeps ImageEditorToolBox
 * current, and the other feeds each ActiveTool value into ActiveToolChanged. Both subscription
 * handles live until OnClosingAsync disposes them.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Catel.Data;
    using Catel.MVVM;
    using ElveDex.Common.Extensions;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.Tools;
    using ElveDex.Imaging.Tools;

    public class CropRibbonTabViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Subscription that mirrors the shared tool box into ImageEditorToolBox; disposed on
        /// closing.
        /// </summary>
        private readonly IDisposable imageEditorToolBoxDisposable;
        private readonly IRibbonService ribbonService;
        /// <summary>
        /// Subscription that drives ActiveToolChanged; disposed on closing.
        /// </summary>
        private readonly IDisposable activeToolChangedDisposable;

        #endregion

        #region Constructors and destructors

        public CropRibbonTabViewModel(IRibbonService ribbonService, ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>> imageEditorToolBox)
        {
            this.ribbonService = ribbonService;
            var toolBoxObservable = imageEditorToolBox.GetSharedDataSubcribtion();
            this.imageEditorToolBoxDisposable = toolBoxObservable.Subscribe(x => this.ImageEditorToolBox = x);
            this.activeToolChangedDisposable = toolBoxObservable.PropertyChanged(x => x.ActiveTool, true).Subscribe(this.ActiveToolChanged);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Hidden is only the state before the first ActiveTool notification, because
        /// ActiveToolChanged always switches between Visible and Collapsed.
        /// </summary>
        public static readonly PropertyData VisibilityProperty = RegisterProperty("Visibility", typeof(Visibility), Visibility.Hidden);
        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        public static readonly PropertyData ImageEditorToolBoxProperty = RegisterProperty("ImageEditorToolBox", typeof(IToolManager<IImageEditorToolContext>));
        public IToolManager<IImageEditorToolContext> ImageEditorToolBox
        {
            get { return this.GetValue<IToolManager<IImageEditorToolContext>>(ImageEditorToolBoxProperty); }
            // Private setter, so inside this class only the constructor's subscription changes the
            // value.
            private set { this.SetValue(ImageEditorToolBoxProperty, value); }
        }

        #endregion

        #region Methods

        protected override Task OnClosingAsync()
        {
            this.imageEditorToolBoxDisposable.Dispose();
            // Disposing both handles stops tool-box and ActiveTool updates from reaching a view
            // model that is closing.
            this.activeToolChangedDisposable.Dispose();
            return base.OnClosingAsync();
        }

        private void ActiveToolChanged(ITool<IImageEditorToolContext> tool)
        {
            // A type test, so a null tool or any non-crop tool yields false and collapses the tab.
            var isCropToolActive = tool is CropTool;
            this.Visibility = isCropToolActive ? Visibility.Visible : Visibility.Collapsed;
            if (isCropToolActive)
            {
                // The ribbon is only told to switch when the crop tool becomes active; switching
                // away only collapses the tab and selects no other tab.
                this.ribbonService.ActivateRibbonTab(ImagingModule.CropTabUri);
            }
        }

        #endregion
    }
}
