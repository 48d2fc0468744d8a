/*
 * Runs the main docking window: it holds the tool-window and document-window collections and the
 * active dockable view model, and answers mediator messages that open, find or activate those view
 * models, toggle the histogram and open or close the backstage. The constructor sets things up in
 * a fixed order. It creates and binds the Diagnostics command, fills both collections, subscribes
 * to the mediator, clipboard and camera manager, and finally links the shared edit commands. Save,
 * undo, redo, cut, copy, paste and hide-measurements are stable WrapperCommand objects; the shared
 * command service swaps their inner command whenever a command is published under the matching
 * key. On save, changed image editors are confirmed and saved; on closing, the subscriptions are
 * disposed; on closed, the histogram, disposable active view models and the help file are
 * released.
 */
namespace ElveDex.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Camera.UI.Services;
    using Camera.UI.ViewModels;

    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.IoC;
    using Catel.Messaging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Windows.Input;

    using Common.Commands;
    using Common.Constants;
    using Common.Messages;
    using Common.Services;
    using Common.Services.Clipboard;
    using Common.Services.Help;
    using Common.Services.Shell;
    using Common.Services.UriResolution;
    using Common.ViewModels;

    using Connectors;

    using Imaging.UI.Services;
    using Imaging.UI.ViewModels;

    using VideoPlayer.UI.ViewModels;

    /// <summary>
    /// Main window view model
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Tool windows property data
        /// </summary>
        public static readonly PropertyData ToolWindowsProperty =
            RegisterProperty("ToolWindows", typeof(IList<DockableViewModelBase>));

        /// <summary>
        /// Document windows property data
        /// </summary>
        public static readonly PropertyData DocumentWindowsProperty =
            RegisterProperty("DocumentWindows", typeof(IList<DockableViewModelBase>));

        /// <summary>
        /// Current active view model
        /// </summary>
        public static readonly PropertyData ActiveContentProperty =
            RegisterProperty("ActiveContent", typeof(DockableViewModelBase), null, OnActiveContentChanged);

        /// <summary>
        /// Read only when the current camera changes, to find the serial number of the camera whose
        /// preview should be activated.
        /// </summary>
        private readonly ICameraManager cameraManager;
        private readonly ICommandManager commandManager;
        /// <summary>
        /// Each WrapperCommand/subscription pair works the same way: the bound UI keeps this one
        /// wrapper, SubscribeSharedCommands replaces its inner Command whenever the shared service
        /// publishes one, and the subscription is disposed in OnClosingAsync.
        /// </summary>
        private WrapperCommand copyCommand = new WrapperCommand();
        private IDisposable copyCommandSubscription;

        private WrapperCommand cutCommand = new WrapperCommand();
        private IDisposable cutCommandSubscription;
        private Command exitCommand;
        private Command helpCommand;
        private readonly IHelpService helpService;
        private WrapperCommand hideMeasurementsCommand = new WrapperCommand();
        private IDisposable hideMeasurementsCommandSubscription;
        /// <summary>
        /// Backing field for IsBackstageOpen, which is a plain property rather than Catel
        /// PropertyData, so its setter raises the change notification itself.
        /// </summary>
        private bool isBackstageOpen;
        /// <summary>
        /// Resolved in the constructor and disposed in OnClosingAsync; no other member of this
        /// class uses it.
        /// </summary>
        private readonly MeasurementsViewsConnector measurementsViewsConnector;
        private readonly IMessageService messageService;
        private WrapperCommand pasteCommand = new WrapperCommand();
        private IDisposable pasteCommandSubscription;

        private WrapperCommand redoCommand = new WrapperCommand();
        private IDisposable redoCommandSubscription;

        private WrapperCommand saveCommand = new WrapperCommand();
        private IDisposable saveCommandSubscription;
        private readonly ISharedCommandService sharedCommandService;
        private readonly IShellService shellService;
        private readonly IUIVisualizerService uiVisualizerService;
        private WrapperCommand undoCommand = new WrapperCommand();
        private IDisposable undoCommandSubscription;
        private readonly IUserInteractionService userInteractionService;
        /// <summary>
        /// Provider for the "videopreview" scheme, used to build the document URI of a camera's
        /// preview from its serial number.
        /// </summary>
        private readonly IUriProvider videoPreviewUriProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowViewModel" /> class.
        /// </summary>
        public MainWindowViewModel(
            IShellService shellService,
            ICommandManager commandManager,
            IUIVisualizerService uiVisualizerService,
            IClipboardMonitor clipboardMonitor,
            ISharedCommandService sharedCommandService,
            IHelpService helpService,
            IUserInteractionService userInteractionService,
            ICameraManager cameraManager,
            IMessageService messageService,
            IUriResolver uriResolver)
        {
            this.shellService = shellService;
            this.commandManager = commandManager;
            this.uiVisualizerService = uiVisualizerService;
            this.sharedCommandService = sharedCommandService;
            this.helpService = helpService;
            this.userInteractionService = userInteractionService;
            this.cameraManager = cameraManager;
            this.messageService = messageService;

            // Looked up once here so OnCurrentCameraChanged can build preview URIs without
            // resolving again.
            videoPreviewUriProvider = uriResolver.GetUriProviderByScheme("videopreview");

            // The "Diagnostics" command is created first so it already exists under that name when
            // RegisterGlobalCommands attaches its action to it.
            this.CreateGlobalCommands(commandManager);
            this.RegisterGlobalCommands(commandManager);
            // Both collections exist before the mediator subscription below, so handlers such as
            // ShowDocument and ActivateToolWindow never see them unset.
            this.CreateToolWindows();
            this.CreateDocumentWindows();

            // Subscribes every [MessageRecipient] method of this instance to the resolved
            // mediator.
            MessageMediatorHelper.SubscribeRecipient(this, this.DependencyResolver.Resolve<IMessageMediator>());

            // The monitor is initialised before the handler is attached; OnClipboardChanged itself
            // does nothing.
            clipboardMonitor.Init();
            clipboardMonitor.Changed += this.OnClipboardChanged;

            // The connector is kept only so it can be disposed on closing; OnHistogramClosed is
            // then registered explicitly for AnchorableClosedMessage on the default mediator.
            measurementsViewsConnector = ServiceLocator.Default.ResolveType<MeasurementsViewsConnector>();
            ServiceLocator.Default.ResolveType<IMessageMediator>().Register<AnchorableClosedMessage>(this, OnHistogramClosed);

            // Adding ExitCommand to the composite lets the global exit command reach Exit, which
            // closes the main window.
            GlobalCommands.ExitCompositeCommand.RegisterCommand(ExitCommand);

            cameraManager.CurrentCameraChanged += OnCurrentCameraChanged;

            // Done last, because each subscription callback writes into the wrapper fields that
            // were initialised above.
            this.SubscribeSharedCommands();
        }

        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get { return "ElveDex"; }
        }

        /// <summary>
        /// Bound flag for the backstage view, set by OpenBackstage and CloseBackstage messages.
        /// </summary>
        public bool IsBackstageOpen
        {
            get
            {
                return this.isBackstageOpen;
            }

            set
            {
                // Assigning the current value does nothing, so neither the property change nor
                // BackstageStateChangedMessage is sent again.
                if (this.isBackstageOpen != value)
                {
                    this.isBackstageOpen = value;
                    this.RaisePropertyChanged(() => this.IsBackstageOpen);

                    // Sent after the property change, carrying the new state, e.g. true after
                    // OpenBackstageMessage.
                    BackstageStateChangedMessage.SendWith(this.isBackstageOpen);
                }
            }
        }

        /// <summary>
        /// Tool windows like histogram, measurement results
        /// </summary>
        public IList<DockableViewModelBase> ToolWindows
        {
            // Set once in CreateToolWindows to an ObservableCollection, so the histogram being
            // added or removed later is seen by bound views.
            get { return this.GetValue<IList<DockableViewModelBase>>(ToolWindowsProperty); }
            private set { this.SetValue(ToolWindowsProperty, value); }
        }

        /// <summary>
        /// Document windows like VP,IP...
        /// </summary>
        public IList<DockableViewModelBase> DocumentWindows
        {
            // Set once in CreateDocumentWindows; ShowDocument adds to it and GetDocumentViewModel
            // searches it.
            get { return this.GetValue<IList<DockableViewModelBase>>(DocumentWindowsProperty); }
            private set { this.SetValue(DocumentWindowsProperty, value); }
        }

        /// <summary>
        /// Exit app
        /// </summary>
        public Command ExitCommand
        {
            // Created on first access and reused; the constructor's first access also registers it
            // with the exit composite.
            get { return this.exitCommand ?? (this.exitCommand = new Command(this.Exit)); }
        }

        /// <summary>
        /// Help button
        /// </summary>
        public ICommand HelpCommand
        {
            get { return this.helpCommand ?? (this.helpCommand = new Command(this.ShowHelp)); }
        }

        /// <summary>
        /// Save document
        /// </summary>
        public ICommand SaveCommand
        {
            // Executing this runs whatever command was last published under
            // CommandKeys.SaveCommand; the field is already set, so the getter returns that same
            // wrapper.
            get { return this.saveCommand ?? (this.saveCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Undo painting
        /// </summary>
        public ICommand UndoCommand
        {
            get { return this.undoCommand ?? (this.undoCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Redo painting
        /// </summary>
        public ICommand RedoCommand
        {
            get { return this.redoCommand ?? (this.redoCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Command that hides measurements
        /// </summary>
        public ICommand HideMeasurementsCommand
        {
            get { return this.hideMeasurementsCommand ?? (this.hideMeasurementsCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Cut
        /// </summary>
        public ICommand CutCommand
        {
            get { return this.cutCommand ?? (this.cutCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Copy
        /// </summary>
        public ICommand CopyCommand
        {
            get { return this.copyCommand ?? (this.copyCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Paste
        /// </summary>
        public ICommand PasteCommand
        {
            get { return this.pasteCommand ?? (this.pasteCommand = new WrapperCommand()); }
        }

        /// <summary>
        /// Currently active dockable view model
        /// </summary>
        public DockableViewModelBase ActiveContent
        {
            get { return this.GetValue<DockableViewModelBase>(ActiveContentProperty); }
            // Setting this fires OnActiveContentChanged, which broadcasts the new value.
            set { this.SetValue(ActiveContentProperty, value); }
        }

        /// <summary>
        /// Only ImageEditorViewModel documents with HasChanges count. The result is true when
        /// nothing needs saving or the user declines, and false on cancel or a failed save.
        /// Example: with three editors of which two changed, the user answers Yes and the second
        /// save throws, so the result is false.
        /// </summary>
        protected override async Task<bool> SaveAsync()
        {
            var changedItems = this.DocumentWindows.OfType<ImageEditorViewModel>().Where(x => x.HasChanges)
                .ToArray();
            if (!changedItems.Any())
            {
                // Yields once, so even the nothing-to-save path returns true after an await.
                await TaskEx.Yield();

                // No opened documents, no need to save
                return true;
            }

            var imagesWithChanges = await this.SaveDocuments(changedItems);
            return imagesWithChanges;
        }

        /// <summary>
        /// Disposing the seven subscriptions stops the shared service from pushing new inner
        /// commands into the wrappers after the window starts closing.
        /// </summary>
        protected override Task OnClosingAsync()
        {
            this.measurementsViewsConnector.Dispose();

            this.saveCommandSubscription.Dispose();
            this.undoCommandSubscription.Dispose();
            this.redoCommandSubscription.Dispose();
            this.hideMeasurementsCommandSubscription.Dispose();
            this.cutCommandSubscription.Dispose();
            this.copyCommandSubscription.Dispose();
            this.pasteCommandSubscription.Dispose();

            return base.OnClosingAsync();
        }

        /// <summary>
        /// Hides and removes the histogram, disposes every active view model that implements
        /// IDisposable, and then closes the help file that lives at Help\ElveDex.chm beside the
        /// executing assembly.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            if (this.ToolWindows.Any(x => x is HistogramViewModel))
            {
                // Single throws if it finds two histograms; within this class only OnHistogram
                // adds one, and only when none is present.
                var histo = this.ToolWindows.Single(x => x is HistogramViewModel);
                histo.IsVisible = false;
                this.ToolWindows.Remove(histo);
            }

            foreach (var vm in ViewModelManager.ActiveViewModels.OfType<IDisposable>())
            {
                vm.Dispose();
            }

            var helpPath = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                "Help\\ElveDex.chm");
            this.helpService.CloseHelp(helpPath);
            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// Static Catel change callback that broadcasts the new active content; NewValue is null
        /// when ActiveContent is cleared, and the cast passes that null on.
        /// </summary>
        private static void OnActiveContentChanged(
            object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            ActiveDocumentChangedMessage.SendWith((DockableViewModelBase)advancedPropertyChangedEventArgs.NewValue);
        }

        /// <summary>
        /// Ignores a change to no camera; otherwise builds the preview URI from the camera's serial
        /// number and asks the shell to activate the document with that URI.
        /// </summary>
        private void OnCurrentCameraChanged(object sender, EventArgs eventArgs)
        {
            var camera = this.cameraManager.CurrentCamera;
            if (camera == null)
            {
                return;
            }

            var uri = this.videoPreviewUriProvider.GenerateUri(camera.SerialNumber, null);
            this.shellService.ActivateExistingDocument(uri);
        }

        /// <summary>
        /// Shows one confirmation listing every changed image path. Yes saves each item in turn and
        /// returns true only if all of them saved; Cancel returns false; No and any other result
        /// return true without saving.
        /// </summary>
        private async Task<bool> SaveDocuments(ImageEditorViewModel[] changedItems)
        {
            var pathes = changedItems.Select(x => x.ImagePath).ToArray();
            var dialogResult =
                await this.userInteractionService.ShowConfirmSaveDialogAsync(pathes);
            switch (dialogResult)
            {
                case MessageResult.Yes:
                    var imageSaved = true;
                    foreach (var item in changedItems)
                    {
                        var save = await this.SaveDocument(item);
                        // The &= keeps any earlier failure, and the loop still tries every
                        // remaining item after a failed save.
                        imageSaved &= save;
                    }

                    return imageSaved;

                case MessageResult.Cancel:
                    return false;

                case MessageResult.No:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Turns any exception from the save command into an error dialog and a false result, so
        /// SaveDocuments can carry on with the next item.
        /// </summary>
        private async Task<bool> SaveDocument(ImageEditorViewModel changedItem)
        {
            try
            {
                await changedItem.SaveImageModelCommand.ExecuteAsync();
                return true;
            }
            catch (Exception ex)
            {
                await this.messageService.ShowErrorAsync(ex);
                return false;
            }
        }

        /// <summary>
        /// Handles the ClipboardChanged event of the ClipboardMonitor control.
        /// </summary>
        /// <remarks>Occurs when changes are occurred in the clipboard content.</remarks>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnClipboardChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Creates placeholders for the tool windows
        /// </summary>
        private void CreateToolWindows()
        {
            // Created through TypeFactory so that constructor dependencies are injected; the
            // histogram is not part of this list and is added later by OnHistogram.
            this.ToolWindows = new ObservableCollection<DockableViewModelBase>
            {
                TypeFactory.Default.CreateInstance<ImageListViewModel>(),
                TypeFactory.Default.CreateInstance<CameraListViewModel>(),
                TypeFactory.Default.CreateInstance<VideoListViewModel>(),
                TypeFactory.Default.CreateInstance<MeasurementResultsViewModel>()
            };

            // Each tool window is announced with DocumentOpenedMessage, just as ShowDocument
            // announces a newly added document.
            this.ToolWindows.ForEach(x => DocumentOpenedMessage.SendWith(x));
        }

        /// <summary>
        /// Creates placeholder for document windows
        /// </summary>
        private void CreateDocumentWindows()
        {
            this.DocumentWindows = new ObservableCollection<DockableViewModelBase>();
        }

        /// <summary>
        /// Registers commands
        /// </summary>
        /// <param name="commandManager">The command manager.</param>
        private void RegisterGlobalCommands(ICommandManager commandManager)
        {
            // Binds ShowDiagnosticsWindow to the command created in CreateGlobalCommands under the
            // same name.
            commandManager.RegisterAction("Diagnostics", this.ShowDiagnosticsWindow);
        }

        /// <summary>
        /// Shows the debug window
        /// </summary>
        private void ShowDiagnosticsWindow()
        {
            // A new diagnostics view model is created and shown non-modally on each invocation.
            var vm = TypeFactory.Default.CreateInstance<DiagnosticsWindowViewModel>();
            this.uiVisualizerService.Show(vm);
        }

        /// <summary>
        /// Creates commands
        /// </summary>
        /// <param name="commandManager">The command manager.</param>
        private void CreateGlobalCommands(ICommandManager commandManager)
        {
            // The gesture is Ctrl+Alt+Shift+D.
            var gesture = new Catel.Windows.Input.InputGesture(Key.D, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift);
            commandManager.CreateCommand("Diagnostics", gesture);
        }

        /// <summary>
        /// Exits application
        /// </summary>
        private void Exit()
        {
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Shows application help
        /// </summary>
        private void ShowHelp()
        {
            this.helpService.ShowHelp();
        }

        /// <summary>
        /// Shows document.
        /// </summary>
        /// <param name="message">The message.</param>
        [MessageRecipient]
        private void ShowDocument(ShowDocumentMessage message)
        {
            // The message is ignored if it has no data or no view model.
            if (message.Data?.ViewModel == null)
            {
                return;
            }

            // Documents are matched by ContentId, so a second message with the same ContentId
            // reuses the open instance and discards the one in the message. Only a genuinely new
            // document is added and announced.
            var document =
                this.DocumentWindows.FirstOrDefault(
                    vm => Equals(vm.ContentId, message.Data.ViewModel.ContentId));
            if (document == null)
            {
                document = message.Data.ViewModel;
                this.DocumentWindows.Add(document);
                DocumentOpenedMessage.SendWith(document);
            }

            // Activation happens whether the document was already open or was just added, but only
            // when the message asks for it.
            if (message.Data.Activate)
            {
                this.ActiveContent = document;
            }
        }

        /// <summary>
        /// Activates tool window with the specified URI if it exists
        /// </summary>
        /// <param name="message">message to access data</param>
        [MessageRecipient]
        private void ActivateToolWindow(ActivateToolWindowMessage message)
        {
            // An empty id is ignored, and an id that matches no tool window's ContentId changes
            // nothing.
            if (string.IsNullOrEmpty(message.Data))
            {
                return;
            }

            DockableViewModelBase item =
                this.ToolWindows.FirstOrDefault(vm => Equals(vm.ContentId, message.Data));
            if (item != null)
            {
                this.ActiveContent = item;
            }
        }

        /// <summary>
        /// Opens backstage
        /// </summary>
        /// <param name="message"></param>
        [MessageRecipient]
        private void OpenBackstage(OpenBackstageMessage message)
        {
            this.IsBackstageOpen = true;
        }

        /// <summary>
        /// Closes backstage.
        /// </summary>
        /// <param name="message">The message.</param>
        [MessageRecipient]
        private void CloseBackstage(CloseBackstageMessage message)
        {
            this.IsBackstageOpen = false;
        }

        /// <summary>
        /// Gets the document view model by URI
        /// </summary>
        /// <param name="message">message to access data</param>
        [MessageRecipient]
        private void GetDocumentViewModel(GetDocumentViewModelMessage message)
        {
            // Replies by writing into the message data: the sender reads ViewModel after sending,
            // and it is null when no document's ContentId equals the URI string.
            message.Data.ViewModel =
                this.DocumentWindows.FirstOrDefault(
                    vm => Equals(vm.ContentId, message.Data.Uri?.ToString()));
        }

        [MessageRecipient]
        private void GetActiveViewModel(GetActiveViewModelMessage message)
        {
            // Replies through the message the same way, giving the current ActiveContent, which
            // may be null.
            message.Data.ActiveViewModel = this.ActiveContent;
        }

        /// <summary>
        /// Called when the histogram is closed.
        /// </summary>
        /// <param name="message"><see cref="AnchorableClosedMessage" />histogram</param>
        [MessageRecipient]
        private void OnHistogramClosed(AnchorableClosedMessage message)
        {
            // The explicit cast throws if Data is not a DockableViewModelBase; null data is
            // skipped.
            var histogram = (DockableViewModelBase)message.Data;
            if (histogram == null)
            {
                return;
            }

            // Only the instance carried by the message is removed, and only if it is still in the
            // tool-window list.
            if (this.ToolWindows.Any(x => x == histogram))
            {
                this.ToolWindows.Remove(histogram);
            }
        }

        /// <summary>
        /// Called when histogram visible toggle is changed
        /// </summary>
        /// <param name="message">value of visibility</param>
        [MessageRecipient]
        private void OnVisibleChanged(HistogramVisibleChangedMessage message)
        {
            // Only a false value removes the histogram; true is ignored here, because OnHistogram
            // handles adding.
            if (!message.Data)
            {
                if (this.ToolWindows.Any(x => x is HistogramViewModel))
                {
                    var histo =
                        this.ToolWindows.Single(x => x is HistogramViewModel);
                    this.ToolWindows.Remove(histo);
                }
            }
        }

        /// <summary>
        /// Called when histogram toggler is clicked
        /// </summary>
        /// <param name="message">int value of visibility - 1 / 0</param>
        [MessageRecipient]
        private void OnHistogram(HistogramMessage message)
        {
            // Acts as a toggle: an existing histogram is only hidden and stays in the list, while
            // a missing one is resolved, marked visible and added.
            if (this.ToolWindows.Any(x => x is HistogramViewModel))
            {
                this.ToolWindows.Single(x => x is HistogramViewModel).IsVisible = false;
            }
            else
            {
                var histogram = ServiceLocator.Default.ResolveType<HistogramViewModel>();
                histogram.IsVisible = true;
                this.ToolWindows.Add(histogram);
            }
        }

        /// <summary>
        /// Called when show help toggled
        /// </summary>
        /// <param name="message">message to access data</param>
        [MessageRecipient]
        private void OnShowHelp(ShowHelpMessage message)
        {
            // Passes the message data on as the command parameter; ShowHelp ignores it and opens
            // the help service's default help.
            if (this.HelpCommand.CanExecute(message.Data))
            {
                this.HelpCommand.Execute(message.Data);
            }
        }

        /// <summary>
        /// Each callback replaces the inner command of its wrapper, so bound controls keep the same
        /// ICommand object while its target changes, e.g. to the active editor's undo command.
        /// </summary>
        private void SubscribeSharedCommands()
        {
            this.saveCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.SaveCommand,
                x => this.saveCommand.Command = x);

            this.undoCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.UndoCommand,
                x => this.undoCommand.Command = x);

            this.redoCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.RedoCommand,
                x => this.redoCommand.Command = x);

            this.hideMeasurementsCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.HideMeasurementsCommand,
                x => this.hideMeasurementsCommand.Command = x);

            this.cutCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.CutCommand,
                x => this.cutCommand.Command = x);

            this.copyCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.CopyCommand,
                x => this.copyCommand.Command = x);

            this.pasteCommandSubscription = this.sharedCommandService.SubscribeCommand(
                CommandKeys.PasteCommand,
                x => this.pasteCommand.Command = x);
        }
    }
}
