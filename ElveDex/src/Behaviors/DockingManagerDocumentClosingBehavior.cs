/*
 * Intercepts AvalonDock document closing so that a document whose content is a
 * DockableViewModelBase is closed only after its view model confirms and saves or discards.
 * OnDocumentClosing always cancels the dock's own close, runs the view model's confirm and save or
 * cancel step under an async lock, and on success calls ForceCloseDocument, which closes the
 * document again while it is listed in closingDocuments so the re-entered handler lets it through.
 * OnDocumentClosed then removes the view model from DocumentsSource and broadcasts
 * DocumentClosedMessage. A CloseDocumentMessage from the message mediator finds the matching
 * document by ContentId, first in the docked layout tree and then in floating windows, and calls
 * Close on it, which runs the same closing path.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Catel.IoC;
using Catel.Messaging;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Messages;
using ElveDex.Common.ViewModels;
using Nito.AsyncEx;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using LayoutDocument = Xceed.Wpf.AvalonDock.Layout.LayoutDocument;

namespace ElveDex.Behaviors
{
    public class DockingManagerDocumentClosingBehavior : System.Windows.Interactivity.Behavior<DockingManager>
    {
        /// <summary>
        /// Documents that are forced to close (without messagebox)
        /// </summary>
        private readonly List<LayoutDocument> closingDocuments = new List<LayoutDocument>();
        /// <summary>
        /// Serializes the confirm and save dialogs so two closing documents never prompt at once;
        /// unlike a plain lock it can be held across the awaits inside OnDocumentClosing.
        /// </summary>
        private readonly AsyncLock documentClosingLock = new AsyncLock();

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            AssociatedObject.DocumentClosing += OnDocumentClosing;
            AssociatedObject.DocumentClosed += OnDocumentClosed;

            // Ties this instance to CloseDocumentMessage; OnDetaching unregisters it so the
            // mediator stops calling into a detached behavior.
            var messageMediator = ServiceLocator.Default.ResolveType<IMessageMediator>();
            messageMediator.Register<CloseDocumentMessage>(this, OnCloseRequest);
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            var messageMediator = ServiceLocator.Default.ResolveType<IMessageMediator>();
            messageMediator.UnregisterRecipient(this);

            AssociatedObject.DocumentClosing -= OnDocumentClosing;
            AssociatedObject.DocumentClosed -= OnDocumentClosed;
        }

        /// <summary>
        /// The method is async void because it is an event handler, so Cancel has to be set before
        /// the first await; the dock reads e.Cancel as soon as the handler returns.
        /// </summary>
        private async void OnDocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            // Prevent auto closing
            if (closingDocuments.Contains(e.Document))
            {
                // The document is being closed again by ForceCloseDocument; Cancel stays false so
                // the dock actually closes it.
                return;
            }

            // The dock's close is always stopped here; the document only closes later through
            // ForceCloseDocument, once the view model has agreed.
            e.Cancel = true;

            var document = e.Document;
            var viewModel = document.Content as DockableViewModelBase;
            using (await documentClosingLock.LockAsync())
            {
                if (viewModel != null)
                {
                    // Yes or OK saves and then closes, No discards and closes, and any other
                    // result leaves succeed false, so the document stays open.
                    var messageResult = await viewModel.ConfirmSaveAndCloseViewModel();
                    var succeed = false;
                    if (messageResult.In(MessageResult.Yes, MessageResult.OK))
                    {
                        succeed = await viewModel.SaveAndCloseViewModelAsync();
                    }
                    else if (MessageResult.No == messageResult)
                    {
                        succeed = await viewModel.CancelAndCloseViewModelAsync();
                    }

                    // A failed save or cancel keeps the document open, because the original close
                    // was already cancelled.
                    if (!succeed)
                    {
                        return;
                    }
                }

                // Content that is not a DockableViewModelBase skips the prompt and is closed
                // directly.
                ForceCloseDocument(document);
            }
        }

        /// <summary>
        /// The list entry lets OnDocumentClosing recognize this close and not cancel it; it is
        /// removed after Close returns, so a later close of the same document prompts again.
        /// </summary>
        private void ForceCloseDocument(LayoutDocument document)
        {
            closingDocuments.Add(document);
            document.Close();
            closingDocuments.Remove(document);
        }

        private void OnDocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            // Only when DocumentsSource is an ICollection of DockableViewModelBase is the view
            // model removed and the message sent; otherwise nothing happens.
            var viewModels = AssociatedObject.DocumentsSource as ICollection<DockableViewModelBase>;
            var viewModel = e.Document.Content as DockableViewModelBase;
            if (viewModels == null || viewModel == null)
            {
                return;
            }

            viewModels.Remove(viewModel);
            DocumentClosedMessage.SendWith(viewModel);
        }

        /// <summary>
        /// Handles map document close request messages.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        private void OnCloseRequest(CloseDocumentMessage message)
        {
            // The docked layout tree is searched first; Close passes through OnDocumentClosing, so
            // the save prompt still applies.
            var rootPanel = AssociatedObject.LayoutRootPanel;
            var layoutDocument = FindLayoutDocument(rootPanel.Model, message.Data);
            if (layoutDocument != null)
            {
                layoutDocument.Close();
            }
            else
            {
                // Fallback for documents dragged out of the dock: the window whose root document
                // matches the ContentId is found, and its active document is the one closed.
                var floatingWindow = FindFloatingWindow(message.Data);
                var rootDocument = floatingWindow?.Model.Root;
                if (rootDocument != null)
                {
                    var document = rootDocument.ActiveContent as LayoutDocument;
                    document?.Close();
                }
            }
        }

        /// <summary>
        /// Depth-first search: a LayoutDocument matches when its ContentId equals the view model's
        /// ignoring case under the invariant culture (for example "Map1" and "map1" give 0), a
        /// group recurses into its children, and any other element returns null.
        /// </summary>
        private LayoutDocument FindLayoutDocument(object root, DockableViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }

            var document = root as LayoutDocument;
            if (document != null)
            {
                const CompareOptions compareOption = CompareOptions.IgnoreCase;
                var compareResult = string.Compare(document.ContentId, viewModel.ContentId, CultureInfo.InvariantCulture, compareOption);
                if (compareResult != 0)
                {
                    return null;
                }

                return document;
            }

            var parent = root as ILayoutGroup;
            // Select is lazy, so FirstOrDefault stops recursing at the first child subtree that
            // yields a match.
            return parent?.Children.Select(x => FindLayoutDocument(x, viewModel)).FirstOrDefault(x => x != null);
        }

        private LayoutDocumentFloatingWindowControl FindFloatingWindow(DockableViewModelBase viewModel)
        {
            if (AssociatedObject.FloatingWindows == null)
            {
                return null;
            }

            // Only floating windows holding documents are considered; windows holding anchorables
            // are left out.
            var floatingWindows = AssociatedObject.FloatingWindows.Where(x => x.Model is LayoutDocumentFloatingWindow);
            var floatingWindowList = floatingWindows as IList<LayoutFloatingWindowControl> ?? floatingWindows.ToList();
            if (!floatingWindowList.Any())
            {
                return null;
            }

            // Uses the same case-insensitive invariant ContentId comparison as FindLayoutDocument,
            // applied to each window's root document item.
            return floatingWindowList
                .OfType<LayoutDocumentFloatingWindowControl>()
                .Where(ctrl => ctrl.RootDocumentLayoutItem != null)
                .FirstOrDefault(ctrl => string.Compare(ctrl.RootDocumentLayoutItem.ContentId, viewModel.ContentId, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0);
        }
    }
}
