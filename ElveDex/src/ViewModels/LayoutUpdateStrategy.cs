namespace ElveDex.ViewModels
{
    using System.Linq;

    using ElveDex.Common.ViewModels;
    using ElveDex.Imaging.UI.ViewModels;

    using Xceed.Wpf.AvalonDock.Layout;

    /// <summary>
    /// A class that helps with the AvalonDock docking behavior.
    /// </summary>
    public class LayoutUpdateStrategy : ILayoutUpdateStrategy
    {
        #region Implemented Interfaces

        #region ILayoutUpdateStrategy

        /// <summary>
        /// Hides previously hidden toolwindows inside an anchorable group.
        /// Highly copied from https://www.codeproject.com/Articles/528276/AvalonDock-Guide-Part-5
        /// </summary>
        /// <param name="anchorableToShow">The anchorable to show.</param>
        /// <param name="destinationContainer">The destination container.</param>
        public bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer)
        {
            // Anchorables and documents share one re-insertion routine.
            return this.BeforeInsertContent(layout, anchorableToShow, destinationContainer);
        }

        public void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown)
        {
            // code to force floating windows position and size
            if (anchorableShown.Content is HistogramViewModel && anchorableShown.Parent != null)
            {
                // Histogram panes open floating, 282 wide and 300 high, at position 100,100.
                anchorableShown.FloatingHeight = 300;
                anchorableShown.FloatingWidth = 282;
                anchorableShown.FloatingLeft = 100;
                anchorableShown.FloatingTop = 100;
                anchorableShown.Float();
            }
        }

        public bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer)
        {
            // Same routine as for anchorables.
            return this.BeforeInsertContent(layout, anchorableToShow, destinationContainer);
        }

        public void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown)
        {
        }
        #endregion

        #endregion

        #region Methods
        private bool BeforeInsertContent(LayoutRoot layout, LayoutContent anchorableToShow, ILayoutContainer destinationContainer)
        {
            // kill first inserts
            if (destinationContainer != null && destinationContainer.FindParent<LayoutFloatingWindow>() != null)
            {
                // Returning false here leaves AvalonDock to insert normally.
                return false;
            }

            // The content must derive from DockableViewModelBase, or this cast throws.
            var viewModel = (DockableViewModelBase)anchorableToShow.Content;

            // Find anchorable by content id. One anchorable has one viewModel assigned.
            var originalAnchorable = layout.Descendents().OfType<LayoutContent>().FirstOrDefault(x => x.ContentId == viewModel.ContentId);

            if (originalAnchorable == null)
            {
                // When no layout element has this ContentId, the default insertion runs.
                return false;
            }

            // The new content is moved onto the existing element, so that element, not the
            // incoming one, goes back into the layout.
            originalAnchorable.Content = anchorableToShow.Content;
            // Reads the non-public PreviousContainer through reflection and then clears it to
            // null.
            var pi = originalAnchorable.GetType().GetProperty("PreviousContainer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var previousContainer = pi.GetValue(originalAnchorable, null) as ILayoutContainer;
            pi.SetValue(originalAnchorable, null, null);
            if (originalAnchorable.IsFloating)
            {
                // A floating element has no useful previous pane, so it goes into the requested
                // destination instead.
                previousContainer = destinationContainer;
            }

            // An anchorable pane takes the element back as a LayoutAnchorable.
            var anchorablePane = previousContainer as LayoutGroup<LayoutAnchorable>;

            if (anchorablePane != null)
            {
                anchorablePane.Children.Add(originalAnchorable as LayoutAnchorable);

                // Return true to cancel original operation
                return true;
            }

            // Otherwise a document-style pane takes it as plain LayoutContent.
            var documentPane = previousContainer as LayoutGroup<LayoutContent>;

            if (documentPane != null)
            {
                documentPane.Children.Add(originalAnchorable);
                return true;
            }

            // In other cases, continue normal operation.
            return false;
        }
        #endregion
    }
}
