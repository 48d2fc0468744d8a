/*
 * Coordinates the docking shell through Catel messages: most document and backstage operations are
 * sent as message objects that other recipients fill in or act on, while the service itself
 * listens for opened, closed, activated and content-rendered messages. It keeps the last active
 * view model per concrete type and publishes activations through replay subjects, one for all
 * types and one per type, so late subscribers get the latest value at once. ShowDocument falls
 * back to URI resolution and a document factory when no open document answers for a URI, then
 * selects any ribbon tab registered for the view model's type. Startup actions are held until the
 * shell reports its content rendered, then dispatched to the WPF dispatcher.
 */
namespace ElveDex.Common.Services.Shell
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Windows;
    using System.Windows.Threading;
    using Catel.IoC;
    using Catel.Messaging;
    using Catel.MVVM;
    using ElveDex.Common.Messages;
    using ElveDex.Common.Services.Ribbon;
    using ElveDex.Common.Services.UriResolution;
    using ElveDex.Common.ViewModels;

    public class ShellService : IShellService, IShellServiceBase
    {
        /// <summary>
        /// Last active view model per exact runtime type; a closed document leaves its key in place
        /// with a null value rather than removing it.
        /// </summary>
        private readonly Dictionary<Type, DockableViewModelBase> activeDocuments =
            new Dictionary<Type, DockableViewModelBase>();

        /// <summary>
        /// Per-type subjects, created lazily by GetOrAddSubjectToActiveDocuments when either a
        /// subscriber or an incoming message first asks for that type.
        /// </summary>
        private readonly
            Dictionary<Type, ReplaySubject<DockableViewModelBase>> activeDocumentsSubcription =
                new Dictionary<Type, ReplaySubject<DockableViewModelBase>>();

        /// <summary>
        /// Receives every activation, null included, whatever the type.
        /// </summary>
        private readonly ReplaySubject<DockableViewModelBase> activeDocumentSubscription;

        private readonly Dictionary<Type, Uri> documentToRibbonTab = new Dictionary<Type, Uri>();

        private readonly IDependencyResolver dependencyResolver;
        private readonly IRibbonService ribbonService;

        /// <summary>
        /// Actions waiting for the content-rendered message, each paired with the dispatcher
        /// priority it runs at; the queue object also serves as the lock.
        /// </summary>
        private readonly Queue<Tuple<Action, DispatcherPriority>> startupActions = new Queue<Tuple<Action, DispatcherPriority>>();

        private readonly IUriResolver uriResolver;

        /// <summary>
        /// Set by OnContentRendered; from then on QueueStartupAction dispatches immediately instead
        /// of only queuing.
        /// </summary>
        private volatile bool contentRendered;

        public ShellService(IUriResolver uriResolver, IRibbonService ribbonService,
                            IDependencyResolver dependencyResolver)
        {
            this.uriResolver = uriResolver;
            this.ribbonService = ribbonService;
            this.dependencyResolver = dependencyResolver;
            // register yourself
            MessageMediatorHelper.SubscribeRecipient(this, this.dependencyResolver.Resolve<IMessageMediator>());
            // Replays one value, so GetActiveDocumentObservable without a type gives new
            // subscribers the most recent activation.
            activeDocumentSubscription = CreateSubcription();
        }

        public bool IsApplicationClosing { get; set; }

        public void ActivateToolWindow(string contentId)
        {
            if (string.IsNullOrEmpty(contentId))
            {
                // Empty ids are rejected before anything is sent; the message carries only the id.
                throw new ArgumentException("The content id cannot be null or empty.", nameof(contentId));
            }
            ActivateToolWindowMessage.SendWith(contentId);
        }

        public DockableViewModelBase GetDocumentViewModel(Uri uri)
        {
            // Recipients write their answer into the shared data object during SendWith; when none
            // sets ViewModel, the result stays null, meaning no open document matches the URI.
            var data = new GetDocumentViewModelMessageData {Uri = uri};
            GetDocumentViewModelMessage.SendWith(data);
            return data.ViewModel;
        }

        public DockableViewModelBase ShowDocument(Uri uri, bool activate)
        {
            DockableViewModelBase documentViewModel = GetDocumentViewModel(uri);

            // Try create document
            if (documentViewModel == null)
            {
                // Reached only when no open document matches; a null from the resolver ends the
                // call with null and no ribbon change.
                var parameters = uriResolver.ResolveDocumentUri(uri);
                if (parameters == null)
                {
                    return null;
                }

                
                // The factory is resolved with the parameters' runtime full type name as its tag,
                // so each parameters class needs a factory registered under that name.
                var factory = dependencyResolver.Resolve<IDocumentFactory>(parameters.GetType().FullName);

                // Takes the factory task's result through its awaiter so the method returns the
                // created view model synchronously; the factory may still yield null.
                documentViewModel = (DockableViewModelBase) AwaitExtensions.GetAwaiter(factory.TryCreateDocumentAsync(parameters))
                                                   .GetResult();
                
            }

            // A found or created document is always sent, even one that is already open, so the
            // shell can bring it forward when activate is true.
            if (documentViewModel != null)
            {
                // Show
                ShowDocumentMessage.SendWith(new ShowDocumentMessageData
                {
                    ViewModel = documentViewModel,
                    Activate = activate
                });
            }

            // TryActivateAppropriateTab returns on null, so a failed creation changes no ribbon
            // tab.
            TryActivateAppropriateTab(documentViewModel);

            return documentViewModel;
        }

        public void RegisterToolTab(Type documentViewModelType, Uri ribbonTabUri)
        {
            // Dictionary.Add throws ArgumentException if the type is already registered;
            // unregister first to change its tab.
            documentToRibbonTab.Add(documentViewModelType, ribbonTabUri);
        }

        public void UnRegisterToolTab(Type documentViewModelType)
        {
            // Removing a type that was never registered does nothing.
            documentToRibbonTab.Remove(documentViewModelType);
        }


        /// <summary>
        /// Discards the view model ShowDocument returns, including a null from failed resolution.
        /// </summary>
        public void OpenDocument(Uri uri, bool activate = true)
        {
            ShowDocument(uri, activate);
        }

        public DockableViewModelBase ActivateExistingDocument(Uri uri)
        {
            DockableViewModelBase documentViewModel = GetDocumentViewModel(uri);
            if (documentViewModel == null)
            {
                return null;
            }

            // Unlike ShowDocument this never creates a document, and it skips the show message
            // when the match is already active, though the ribbon tab is still selected.
            if (GetActiveDocument() != documentViewModel)
            {
                ShowDocumentMessage.SendWith(new ShowDocumentMessageData
                {
                    ViewModel = documentViewModel,
                    Activate = true
                });
            }

            TryActivateAppropriateTab(documentViewModel);
            return documentViewModel;
        }

        public void CloseDocument(DockableViewModelBase documentViewModel)
        {
            CloseDocumentMessage.SendWith(documentViewModel);
        }

        public void CloseDocument(Uri uri)
        {
            // Closing a URI with no open document does nothing.
            DockableViewModelBase viewModel = GetDocumentViewModel(uri);
            if (viewModel != null)
            {
                CloseDocument(viewModel);
            }
        }

        public void UpdateDocumentContent()
        {
            DocumentContentChangedMessage.SendWith(null);
        }

        public void OpenBackstage(Uri tabUri = null)
        {
            OpenBackstageMessage.SendWith(tabUri);
        }

        public void CloseBackstage(ViewModelBase viewModel)
        {
            CloseBackstageMessage.SendWith(viewModel);
        }

        public DockableViewModelBase GetActiveDocument()
        {
            // The answer comes from message recipients, unlike the typed overload, which reads the
            // local dictionary.
            var data = new GetActiveViewModelMessageData();
            GetActiveViewModelMessage.SendWith(data);
            return data.ActiveViewModel;
        }

        public DockableViewModelBase GetActiveDocument(Type viewModelType)
        {
            // Returns null both for a type never seen and for one whose document was closed.
            if (!activeDocuments.ContainsKey(viewModelType))
            {
                return null;
            }

            return activeDocuments[viewModelType];
        }

        public TViewModel GetActiveDocument<TViewModel>()
            where TViewModel : DockableViewModelBase
        {
            // Lookup is by exact runtime type, so TViewModel must be the concrete class; a base
            // type finds nothing.
            return (TViewModel) GetActiveDocument(typeof(TViewModel));
        }

        public IObservable<DockableViewModelBase> GetActiveDocumentObservable(Type viewModelType = null)
        {
            if (viewModelType != null)
            {
                // This subject replays its type's latest document, or null after that document was
                // closed.
                return GetOrAddSubjectToActiveDocuments(viewModelType);
            }

            return activeDocumentSubscription;
        }

        public IObservable<DockableViewModelBase> GetDocumentActivatedObservable(Type viewModelType)
        {
            // Exact-type filter over the all-types stream; unlike the per-type observable it never
            // emits null, and its one replayed value passes only if it matches.
            return activeDocumentSubscription
                .Where(x => x != null && x.GetType() == viewModelType);
        }

        public void QueueStartupAction(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            lock (startupActions)
            {
                startupActions.Enqueue(Tuple.Create(action, priority));
                // Before rendering, actions only accumulate; afterwards each call drains the whole
                // queue, so anything queued earlier goes out too, in queue order, each through
                // BeginInvoke at its own priority.
                if (contentRendered)
                {
                    while (startupActions.Count > 0)
                    {
                        var startupAction = startupActions.Dequeue();
                        Application.Current.Dispatcher.BeginInvoke(startupAction.Item2, startupAction.Item1);
                    }
                }
            }
        }

        private void TryActivateAppropriateTab(DockableViewModelBase document)
        {
            if (document == null)
            {
                return;
            }

            var viewModelType = document.GetType();
            // Only types registered through RegisterToolTab switch the ribbon, matched by exact
            // runtime type.
            if (!documentToRibbonTab.ContainsKey(viewModelType))
            {
                return;
            }

            var ribbonTabUri = documentToRibbonTab[viewModelType];
            ribbonService.ActivateRibbonTab(ribbonTabUri);
        }

        private ReplaySubject<DockableViewModelBase> GetOrAddSubjectToActiveDocuments(Type viewModelType)
        {
            if (activeDocumentsSubcription.ContainsKey(viewModelType))
            {
                return activeDocumentsSubcription[viewModelType];
            }

            var subject = CreateSubcription();
            activeDocumentsSubcription.Add(viewModelType, subject);
            return subject;
        }

        // using a replay subject - one repays one, much better than BehaviorSubject because when we subscribe, we will first get the new element, which is type of null/whatver
        // that will activate the tabitorm... so wrong
        private ReplaySubject<DockableViewModelBase> CreateSubcription()
        {
            return new ReplaySubject<DockableViewModelBase>(1); // replay one message to everyone
        }

        [MessageRecipient]
// ReSharper disable once UnusedParameter.Local
        private void OnContentRendered(ShellContentRenderedMessage message)
        {
            lock (startupActions)
            {
                // Set inside the lock so a concurrent QueueStartupAction cannot enqueue between
                // the flag change and the drain and be left waiting.
                contentRendered = true;
                // Queuing a no-op is what drains everything queued before rendering; C# locks are
                // reentrant on the same thread, so the nested lock in QueueStartupAction does not
                // deadlock.
                QueueStartupAction(() => { }, DispatcherPriority.Inactive);
            }
        }

        [MessageRecipient]
        private void OnDocumentClosed(DocumentClosedMessage message)
        {
            DockableViewModelBase viewModel = message.Data;
            var viewModelType = viewModel.GetType();
            // Only the document recorded as active for its type clears the entry; closing another
            // instance of the same type leaves the record and emits nothing.
            if (!activeDocuments.ContainsKey(viewModelType))
            {
                return;
            }

            if (activeDocuments[viewModelType] != viewModel)
            {
                return;
            }

            // The key stays with a null value, so a later OnDocumentOpenedMessage for this type
            // returns early; only an activation records a document again.
            activeDocuments[viewModelType] = null;
            GetOrAddSubjectToActiveDocuments(viewModelType).OnNext(null);
        }

        [MessageRecipient]
        private void OnActiveDocumentChanged(ActiveDocumentChangedMessage message)
        {
            DockableViewModelBase viewModel = message.Data;

            // The all-types stream hears every change first, including null when no document is
            // active.
            activeDocumentSubscription.OnNext(viewModel);

            if (viewModel == null)
            {
                return;
            }

            var viewModelType = viewModel.GetType();

            ReplaySubject<DockableViewModelBase> observable = GetOrAddSubjectToActiveDocuments(viewModelType);

            // First document seen of this type: record it and publish.
            if (!activeDocuments.ContainsKey(viewModelType))
            {
                activeDocuments.Add(viewModelType, viewModel);
                observable.OnNext(viewModel);
                return;
            }

            // Re-activating the same document emits nothing on the per-type subject.
            if (activeDocuments[viewModelType] == viewModel)
            {
                return;
            }

            activeDocuments[viewModelType] = viewModel;
            observable.OnNext(viewModel);
        }

        [MessageRecipient]
        private void OnDocumentOpenedMessage(DocumentOpenedMessage message)
        {
            DockableViewModelBase viewModel = message.Data;
            var viewModelType = viewModel.GetType();
            // An opened document is recorded only when its type has no entry yet, so opening a
            // second document of a type does not displace the first until it is activated.
            if (activeDocuments.ContainsKey(viewModelType))
            {
                return;
            }

            activeDocuments.Add(viewModelType, viewModel);
            GetOrAddSubjectToActiveDocuments(viewModelType).OnNext(viewModel);
        }
    }
}
