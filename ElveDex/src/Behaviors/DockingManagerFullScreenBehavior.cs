namespace ElveDex.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interactivity;

    using Catel.IoC;
    using Catel.Messaging;

    using ElveDex.Common.Constants;
    using ElveDex.Common.Messages;
    using ElveDex.Common.Services;
    using ElveDex.Common.ViewModels;

    using Xceed.Wpf.AvalonDock;
    using Xceed.Wpf.AvalonDock.Controls;
    using Xceed.Wpf.AvalonDock.Layout;

    /// <summary>
    /// A FullScreen behavior for xceed AvalonDock DockingManager.
    /// </summary>
    public class DockingManagerFullScreenBehavior : Behavior<DockingManager>
    {
        #region Private Members

        /// <summary>
        /// Tracks the documents shown full screen, keyed by content id, so a second request or an
        /// exit request can find the window already made.
        /// </summary>
        private readonly Dictionary<string, FullScreenWindowHelper> fullScreenWindowCollection = new Dictionary<string, FullScreenWindowHelper>();

        #endregion

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnAttached()
        {
            this.AssociatedObject.PreviewKeyDown += this.OnPreviewKeyDown;
            // Full screen is driven by messages, not commands; the behavior stays registered with
            // the mediator until it is detached.
            ServiceLocator.Default.ResolveType<IMessageMediator>().Register<FullScreenMessage>(this, this.OnFullScreenExecute);
            ServiceLocator.Default.ResolveType<IMessageMediator>().Register<ExitFullScreenMessage>(this, this.OnExitFullScreenExecute);
        }

        private void OnFullScreenExecute(FullScreenMessage message)
        {
            this.OnFullScreenExecute(message.Data);
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
        protected override void OnDetaching()
        {
            this.AssociatedObject.PreviewKeyDown -= this.OnPreviewKeyDown;

            // Removes both message registrations at once, so no message reaches a behavior whose
            // docking manager is gone.
            ServiceLocator.Default.ResolveType<IMessageMediator>().UnregisterRecipient(this);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// A null view model means "whatever document is selected in the first document pane";
        /// otherwise only the document with that content id is used.
        /// </summary>
        private void OnFullScreenExecute(DockableViewModelBase viewModelBase)
        {
            bool active = viewModelBase != null && this.fullScreenWindowCollection.ContainsKey(viewModelBase.ContentId);

            // A document already in the collection is just maximized again, as long as its
            // floating window still exists.
            if (active)
            {
                FullScreenWindowHelper fullScreenWindow = this.fullScreenWindowCollection[viewModelBase.ContentId];
                if (fullScreenWindow != null)
                {
                    // set window to full screen.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action<FullScreenWindowHelper>(this.SetFloatingWindowToMaximized), fullScreenWindow);

                    // if window is actually still present exit.
                    if (this.FindFloatingWindow(viewModelBase) != null)
                    {
                        // The window is still open, so the existing record stays valid and nothing
                        // new is created.
                        return;
                    }

                    // remove window record from collection and look for new window to set to full screen.
                    this.fullScreenWindowCollection.Remove(viewModelBase.ContentId);
                }
            }

            // look for a floating window already available
            LayoutFloatingWindowControl fwc = null;

            if (viewModelBase != null)
            {
                // The document may already be floating without being full screen; that window is
                // reused instead of floating it again.
                fwc = this.FindFloatingWindow(viewModelBase);
            }

            // if the fwc is still not available look for it in the documents and float it.
            LayoutDocument layoutDocument = null;
            if (fwc == null)
            {
                // Only the first document pane found in the visual tree is looked at, so documents
                // in other panes cannot be found this way.
                LayoutDocumentPaneControl ldpc = this.FindVisualChild<LayoutDocumentPaneControl>(this.AssociatedObject);
                if (ldpc == null)
                {
                    return;
                }

                if (!(ldpc.Model is LayoutDocumentPane))
                {
                    return;
                }

                layoutDocument = ldpc.SelectedContent as LayoutDocument;
                if (layoutDocument == null)
                {
                    return;
                }

                // Content ids are compared without regard to case, both here and in
                // FindFloatingWindow.
                if (viewModelBase != null && string.Compare(layoutDocument.ContentId, viewModelBase.ContentId, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    if (!layoutDocument.CanFloat)
                    {
                        return;
                    }

                    // float the document and find the floating window.
                    layoutDocument.Float();
                    fwc = this.FindFloatingWindow(viewModelBase);
                }
                else if (viewModelBase == null)
                {
                    // use simplified find mechanism for full screen.
                    // float the document and find the floating window.
                    if (!layoutDocument.CanFloat)
                    {
                        return;
                    }

                    // With no view model given, the selected document is floated here, and the
                    // floating window holding it is taken as the result.
                    layoutDocument.Float();
                    LayoutDocumentFloatingWindow floatingWindow = layoutDocument.Parent as LayoutDocumentFloatingWindow;
                    if (floatingWindow == null)
                    {
                        return;
                    }

                    DockingManager dockingManager = floatingWindow.GetRoot().Manager;
                    if (dockingManager == null)
                    {
                        return;
                    }

                    fwc = dockingManager.FloatingWindows.FirstOrDefault(x => x.Model == floatingWindow);
                }
            }
            
            // If floating did not produce a window, nothing is recorded and the call ends quietly.
            if (fwc == null)
            {
                return;
            }

            // fullScreen window exists!
            string contentId = viewModelBase != null ? viewModelBase.ContentId : layoutDocument.ContentId;
            // The id comes from the view model when one was given; otherwise the floated document
            // supplies it, which is never null at this point because fwc was only set after a
            // document was found.
            FullScreenWindowHelper fsw = new FullScreenWindowHelper(contentId, layoutDocument, fwc);
            fsw.EscPressed += this.OnFullScreenWindowEscPressed;
            // Add throws on a duplicate key; the removal above keeps a stale entry from clashing
            // with the new one.
            this.fullScreenWindowCollection.Add(contentId, fsw);

            // set to full screen.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action<FullScreenWindowHelper>(this.SetFloatingWindowToMaximized), fsw);
        }

        /// <summary>
        /// Escape puts the document back into the document area and drops its record, so the next
        /// request floats it again. It goes through the full screen toggle of the active document
        /// (the one shown full screen), as the View tab's button does, so that the toggle shows full
        /// screen off; the toggle's exit message docks the document back.
        /// </summary>
        private void OnFullScreenWindowEscPressed(object sender, KeyEventArgs e)
        {
            FullScreenWindowHelper wnd = sender as FullScreenWindowHelper;
            if (wnd == null)
            {
                return;
            }

            ICommand fullScreenCommand = null;
            ServiceLocator.Default.ResolveType<ISharedCommandService>().SubscribeCommand(CommandKeys.FullScreenCommand, x => fullScreenCommand = x).Dispose();
            if (fullScreenCommand != null)
            {
                fullScreenCommand.Execute(null);
                return;
            }

            if (wnd.LayoutDocument != null)
            {
                wnd.LayoutDocument.DockAsDocument();
                wnd.LayoutDocument = null;
            }
            else
            {
                // if window is a non document window we are done.
                LayoutFloatingWindowControl fwc = wnd.FloatingWindowControl as LayoutDocumentFloatingWindowControl;
                // Only document floating windows are handled; any other window keeps its record
                // and stays as it is.
                if (fwc == null)
                {
                    return;
                }
            }

            this.fullScreenWindowCollection.Remove(wnd.ContentId);
        }

        private void SetFloatingWindowToMaximized(FullScreenWindowHelper wnd)
        {
            if (wnd == null)
            {
                return;
            }

            // maximize window and remove borders.
            wnd.FloatingWindowControl.WindowState = WindowState.Maximized;
            // A borderless, non-resizable maximized window gives the full screen look; the
            // ordinary window state comes back only when the document is docked again.
            wnd.FloatingWindowControl.WindowStyle = WindowStyle.None;
            wnd.FloatingWindowControl.ResizeMode = ResizeMode.NoResize;

            wnd.FloatingWindowControl.Focusable = true;
            // Activate and Focus are needed so the window gets the Escape key through its KeyDown
            // handler.
            wnd.FloatingWindowControl.Activate();
            wnd.FloatingWindowControl.Focus();
        }

        private void OnExitFullScreenExecute(ExitFullScreenMessage obj)
        {
            if (obj == null)
            {
                return;
            }

            // obj.Data is used without a null check, so an exit message must carry a view model.
            if (this.fullScreenWindowCollection.ContainsKey(obj.Data.ContentId))
            {
                FullScreenWindowHelper wnd = this.fullScreenWindowCollection[obj.Data.ContentId];

                if (wnd != null)
                {
                    if (wnd.LayoutDocument != null)
                    {
                        // A document is docked back through its LayoutDocument; otherwise through
                        // the floating window's root item command.
                        wnd.LayoutDocument.DockAsDocument();
                        wnd.LayoutDocument = null;
                        this.fullScreenWindowCollection.Remove(obj.Data.ContentId);
                        return;
                    }

                    LayoutDocumentFloatingWindowControl fwc = wnd.FloatingWindowControl as LayoutDocumentFloatingWindowControl;
                    if (fwc != null && fwc.RootDocumentLayoutItem != null)
                    {
                        fwc.RootDocumentLayoutItem.DockAsDocumentCommand.Execute(null);
                        this.fullScreenWindowCollection.Remove(obj.Data.ContentId);
                    }

                    return;
                }
            }

            // A document that was floated but never recorded can still be docked back by searching
            // the floating windows.
            LayoutDocumentFloatingWindowControl floatingWindowControl = this.FindFloatingWindow(obj.Data);

            if (floatingWindowControl != null)
            {
                floatingWindowControl.RootDocumentLayoutItem.DockAsDocumentCommand.Execute(null);
            }
        }

        /// <summary>
        /// Finds the floating window.
        /// </summary>
        /// <param name="viewModelBase">The DockableViewModelBase.</param>
        /// <returns>
        /// a LayoutDocumentFloatingWindowControl.
        /// </returns>
        private LayoutDocumentFloatingWindowControl FindFloatingWindow(DockableViewModelBase viewModelBase)
        {
            if (this.AssociatedObject.FloatingWindows == null)
            {
                return null;
            }

            var floatingWindows = this.AssociatedObject.FloatingWindows.Where(x => x.Model is LayoutDocumentFloatingWindow);
            // ToList runs the filter once, so Any and the search that follows do not enumerate it
            // twice.
            IList<LayoutFloatingWindowControl> floatingWindowList = floatingWindows as IList<LayoutFloatingWindowControl> ?? floatingWindows.ToList();

            if (!floatingWindowList.Any())
            {
                return null;
            }

            var result = floatingWindowList.OfType<LayoutDocumentFloatingWindowControl>().Where(ctrl => ctrl.RootDocumentLayoutItem != null).FirstOrDefault(ctrl => string.Compare(ctrl.RootDocumentLayoutItem.ContentId, viewModelBase.ContentId, StringComparison.InvariantCultureIgnoreCase) == 0);
            return result;
        }


        /// <summary>
        /// Finds the visual child.
        /// </summary>
        /// <typeparam name="TChildItem">The child type that needs to be found.</typeparam>
        /// <param name="obj">The source item that must contain the childtype.</param>
        /// <returns>The found child otherwise null.</returns>
        public TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            // Depth first search: each child's whole subtree is searched before its next sibling,
            // and the first match found is returned.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child is TChildItem)
                {
                    return (TChildItem)child;
                }

                TChildItem childOfChild = this.FindVisualChild<TChildItem>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Links one full screen window to its content id and document, and raises EscPressed when
        /// Escape is pressed with no modifier keys.
        /// </summary>
        private class FullScreenWindowHelper
        {
            #region Fields
            private readonly LayoutFloatingWindowControl floatingWindowControl;

            private readonly string contentId;

            #endregion

            #region Ctor

            public FullScreenWindowHelper(string contentId, LayoutDocument layoutDocument, LayoutFloatingWindowControl floatingWindowControl)
            {
                this.contentId = contentId;
                this.LayoutDocument = layoutDocument;
                this.floatingWindowControl = floatingWindowControl;
                this.floatingWindowControl.KeyDown += this.OnFloatingWindowControlOnKeyDown;

                // With no document given, the root's active content is used, so Escape can still
                // dock it back as a document.
                if (layoutDocument == null && floatingWindowControl.Model.Root != null)
                {
                    this.LayoutDocument = floatingWindowControl.Model.Root.ActiveContent as LayoutDocument;
                }
            }

            private void OnFloatingWindowControlOnKeyDown(object o, KeyEventArgs args)
            {
                if (args.Key == Key.Escape && args.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    if (this.EscPressed != null)
                    {
                        this.EscPressed.Invoke(this, args);
                    }
                }
            }

            #endregion

            #region Properties

            public LayoutFloatingWindowControl FloatingWindowControl
            {
                get
                {
                    return this.floatingWindowControl;
                }
            }

            public string ContentId
            {
                get
                {
                    return this.contentId;
                }
            }

            public LayoutDocument LayoutDocument { get; set; }

            #endregion

            public event EventHandler<KeyEventArgs> EscPressed;
        }
    }
}
