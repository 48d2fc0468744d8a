/*
 * Drives a print page for the active image editor document: it lists local and network print
 * queues, lets the user pick orientation, scaling, paper size, copy count and ruler burn-in, and
 * keeps a preview in step. Each choice is sent as a partial PrintTicket to CommitPtintSettings,
 * which merges it into the selected queue's UserPrintTicket and caches the result in
 * CurrentPrintTicket. Preview then reads that ticket's page size and asks the active document for
 * a new XPS document through GetDocument. A backstage message and a DispatcherTimer keep the
 * printer list fresh while the page is open. Printing writes the current FixedDocument to the
 * selected queue, and a native dialog can edit the queue's settings.
 */
namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing.Printing;
    using System.Globalization;
    using System.Linq;
    using System.Printing;
    using System.Printing.Interop;
    using System.Reactive.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Windows.Xps;

    using Catel.Data;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Messaging;
    using Catel.MVVM;
    using Catel.Services;

    using ElveDex.Common.Messages;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Priniting;
    using ElveDex.Common.Services.Settings;
    using ElveDex.Common.Services.Shell;
    using ElveDex.Common.ViewModels;
    using ElveDex.Imaging.UI.Converters;
    using ElveDex.Imaging.UI.Resources;
    using PrintSystemException = System.Printing.PrintSystemException;
    using Size = System.Windows.Size;

    /// <summary>
    ///     PrintFileViewModel view model.
    /// </summary>
    public class PrintFileViewModel
        : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Horizontal half of the page margin Size handed to the printable document with every
        /// preview request; YMargin is the vertical half.
        /// </summary>
        private const int XMargin = 10;

        private const int YMargin = 10;

        #endregion

        #region Static Fields

        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Catel-registered properties; the ones with change handlers route back to instance
        /// methods, so setting SelectedPrinter, SelectedPageOrientation, SelectedScaling,
        /// SelectedPageMediaSize or BurnInRuler rebuilds the preview, and setting CopyCount commits
        /// a ticket change.
        /// </summary>
        public static readonly PropertyData SelectedPrinterProperty =
            RegisterProperty(
                "SelectedPrinter",
                typeof(ImageAndValue<PrintQueue>),
                propertyChangedEventHandler: (sender, e) => ((PrintFileViewModel)sender).OnSelectedPrinterChanged());

        public static readonly PropertyData ListOfPrintersProperty =
            RegisterProperty("ListOfPrinters", typeof(ObservableCollection<ImageAndValue<PrintQueue>>));

        public static readonly PropertyData FixedDocumentProperty =
            RegisterProperty("FixedDocument", typeof(FixedDocumentSequence));

        public static readonly PropertyData SelectedPageOrientationProperty =
            RegisterProperty(
                "SelectedPageOrientation",
                typeof(ImageAndValue<PageOrientation>),
                propertyChangedEventHandler: (sender, e) => ((PrintFileViewModel)sender).OnSelectedPageOrientationChanged());

        public static readonly PropertyData ListOfPageOrientationProperty =
            RegisterProperty("ListOfPageOrientation", typeof(IList<ImageAndValue<PageOrientation>>));

        public static readonly PropertyData SelectedScalingProperty =
            RegisterProperty(
                "SelectedScaling",
                typeof(ImageAndValue<Scaling>),
                propertyChangedEventHandler: (sender, e) => ((PrintFileViewModel)sender).OnSelectedScalingChanged());

        public static readonly PropertyData ListOfScalingProperty =
            RegisterProperty("ListOfScaling", typeof(IList<ImageAndValue<Scaling>>));

        public static readonly PropertyData CopyCountProperty =
            RegisterProperty(
                "CopyCount",
                typeof(int),
                propertyChangedEventHandler: (sender, e) => ((PrintFileViewModel)sender).OnCopyCountChanged());

        public static readonly PropertyData PrinterStatusTextProperty =
            RegisterProperty("PrinterStatusText", typeof(string));

        public static readonly PropertyData ListOfPageMediaSizeProperty =
            RegisterProperty("ListOfPageMediaSize", typeof(IList<ImageAndValue<PageMediaSizeName>>));

        public static readonly PropertyData SelectedPageMediaSizeProperty =
            RegisterProperty(
                "SelectedPageMediaSize",
                typeof(ImageAndValue<PageMediaSizeName>),
                propertyChangedEventHandler: (sender, e) => ((PrintFileViewModel)sender).OnSelectedPageMediaSizeChanged());

        public static readonly PropertyData IsShowEnabledProperty =
            RegisterProperty("IsShowEnabled", typeof(bool));

        /// <summary>
        /// The handler reruns the backstage check, so selecting or leaving the print item starts or
        /// stops the refresh timer.
        /// </summary>
        public static readonly PropertyData IsPrintBackstageItemSelectedProperty =
            RegisterProperty(
                "IsPrintBackstageItemSelected",
                typeof(bool),
                propertyChangedEventHandler: OnIsBackstageSelectedChanged);

        /// <summary>
        /// Defaults to false; each change is pushed into the active document's render options on
        /// the next GetDocument call.
        /// </summary>
        public static readonly PropertyData BurnInRulerProperty =
            RegisterProperty(
                nameof(BurnInRuler),
                typeof(bool),
                false,
                OnBurnInRulerPropertyChanged);

        #endregion

        #region Fields

        private readonly ILanguageService languageService;

        private readonly IMessageService messageService;

        private readonly IShellService shellService;

        /// <summary>
        /// Disposed in OnClosingAsync so the shell observable stops calling OnActiveDocumentChanged
        /// after the view model closes.
        /// </summary>
        private IDisposable activeDocumentSubscription;

        /// <summary>Размер страницы</summary>
        private Size _pageSize;

        /// <summary>
        /// Last ticket committed to a queue; OnSelectedPrinterChanged merges it into the newly
        /// selected queue so settings carry over when the printer changes.
        /// </summary>
        private PrintTicket CurrentPrintTicket;

        private ISettingsService settingsService;

        /// <summary>
        /// Created at the end of InitializeFields; it runs only while IsShowEnabled and
        /// IsBackstageOpen are both true, and each tick rebuilds the printer list.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Owns the XPS document behind FixedDocument; it is disposed before each rebuild in
        /// Preview and again in OnClosedAsync.
        /// </summary>
        private WrapXpsDocument wrapXpsDocument;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PrintFileViewModel" /> class.
        /// </summary>
        public PrintFileViewModel(
            IShellService shellService,
            IMessageService messageService,
            ISettingsService settingsService)
        {
            this.shellService = shellService;
            this.messageService = messageService;
            this.settingsService = settingsService;

            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();

            // Registers this instance with the message mediator so OnBackstageStateChanged, marked
            // with MessageRecipient, receives backstage open and close messages.
            MessageMediatorHelper.SubscribeRecipient(this, this.DependencyResolver.Resolve<IMessageMediator>());

            this.PrintDocument = new Command(this.PrintDocumentExecute);
            this.OpenPrinterProperties = new Command(this.OpenPrinterPropertiesExecute);

            // The subscription is kept so it can be disposed on closing; each active document
            // change resets IsShowEnabled and may rebuild the preview.
            activeDocumentSubscription =
                shellService.GetActiveDocumentObservable(null)
                            .Subscribe(OnActiveDocumentChanged);

            // Runs last, after the commands and subscriptions exist, because it sets properties
            // whose change handlers call Preview and the committing methods.
            this.InitializeFields();
        }

        /// <summary>
        /// Enables the print page only for an ImageEditorViewModel; for any other document
        /// IsShowEnabled stays false and the preview is left as it was.
        /// </summary>
        private void OnActiveDocumentChanged(DockableViewModelBase dockableViewModelBase)
        {
            IsShowEnabled = false;
            if (dockableViewModelBase is ImageEditorViewModel)
            {
                IsShowEnabled = true;

                // Reuses the page size stored by the last Preview run instead of reading the
                // printer ticket again; GetDocument returns null unless the print backstage item
                // is open, and in that case FixedDocument is not replaced.
                this.wrapXpsDocument = this.GetDocument(this._pageSize, new Size(XMargin, YMargin), SelectedScaling.Value);

                if ((this.wrapXpsDocument != null) && (this.wrapXpsDocument.XpsDocument != null))
                {
                    this.FixedDocument = this.wrapXpsDocument.XpsDocument.GetFixedDocumentSequence();
                }
            }
        }

        private static void OnIsBackstageSelectedChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((PrintFileViewModel)sender).OnIsBackstageSelectedChanged();
        }

        /// <summary>
        /// Reached both from the IsPrintBackstageItemSelected change handler and from the backstage
        /// message; it does not check the print item itself, since GetDocument does that.
        /// </summary>
        private void OnIsBackstageSelectedChanged()
        {
            if (IsShowEnabled && IsBackstageOpen)
            {
                this.timer.Start();
                Preview();
            }
            else
            {
                this.timer.Stop();
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Plain property with no change notification; only OnBackstageStateChanged sets it, and it
        /// gates both the timer and GetDocument.
        /// </summary>
        public bool IsBackstageOpen { get; set; }

        public bool IsShowEnabled
        {
            get { return this.GetValue<bool>(IsShowEnabledProperty); }
            set { this.SetValue(IsShowEnabledProperty, value); }
        }

        public bool IsPrintBackstageItemSelected
        {
            get { return this.GetValue<bool>(IsPrintBackstageItemSelectedProperty); }
            set { this.SetValue(IsPrintBackstageItemSelectedProperty, value); }
        }

        /// <summary>
        ///     Gets or sets the Print
        /// </summary>
        public Command PrintDocument { get; set; }
        
        /// <summary>
        ///     Gets or sets the OpenPrinterProperties
        /// </summary>
        public Command OpenPrinterProperties { get; set; }

        /// <summary>Gets or sets the selected printer.</summary>
        /// <value>The selected printer.</value>
        public ImageAndValue<PrintQueue> SelectedPrinter
        {
            get { return this.GetValue<ImageAndValue<PrintQueue>>(SelectedPrinterProperty); }

            set { this.SetValue(SelectedPrinterProperty, value); }
        }

        /// <summary>Gets or sets the Printers</summary>
        /// <value>The Printers.</value>
        public ObservableCollection<ImageAndValue<PrintQueue>> ListOfPrinters
        {
            get { return this.GetValue<ObservableCollection<ImageAndValue<PrintQueue>>>(ListOfPrintersProperty); }

            set { this.SetValue(ListOfPrintersProperty, value); }
        }

        /// <summary>Gets or sets the fixed document.</summary>
        /// <value>The fixed document.</value>
        public FixedDocumentSequence FixedDocument
        {
            get { return this.GetValue<FixedDocumentSequence>(FixedDocumentProperty); }

            set { this.SetValue(FixedDocumentProperty, value); }
        }

        /// <summary>Gets or sets the selected page orientation</summary>
        /// <value>The selected page orientation.</value>
        public ImageAndValue<PageOrientation> SelectedPageOrientation
        {
            get { return this.GetValue<ImageAndValue<PageOrientation>>(SelectedPageOrientationProperty); }

            set { this.SetValue(SelectedPageOrientationProperty, value); }
        }

        /// <summary>Gets or sets the page orientation</summary>
        /// <value>The page orientation.</value>
        public IList<ImageAndValue<PageOrientation>> ListOfPageOrientation
        {
            get { return this.GetValue<IList<ImageAndValue<PageOrientation>>>(ListOfPageOrientationProperty); }

            set { this.SetValue(ListOfPageOrientationProperty, value); }
        }

        /// <summary>Gets or sets the selected scaling.</summary>
        /// <value>The selected scaling.</value>
        public ImageAndValue<Scaling> SelectedScaling
        {
            get { return this.GetValue<ImageAndValue<Scaling>>(SelectedScalingProperty); }

            set { this.SetValue(SelectedScalingProperty, value); }
        }

        /// <summary>Gets or sets the scaling.</summary>
        /// <value>The scaling.</value>
        public IList<ImageAndValue<Scaling>> ListOfScaling
        {
            get { return this.GetValue<IList<ImageAndValue<Scaling>>>(ListOfScalingProperty); }

            set { this.SetValue(ListOfScalingProperty, value); }
        }

        /// <summary>Gets or sets the copy count.</summary>
        /// <value>The copy count.</value>
        public int CopyCount
        {
            get { return this.GetValue<int>(CopyCountProperty); }

            set { this.SetValue(CopyCountProperty, value); }
        }

        /// <summary>Gets or sets the printer status text.</summary>
        /// <value>The printer status text.</value>
        public string PrinterStatusText
        {
            get { return this.GetValue<string>(PrinterStatusTextProperty); }

            set { this.SetValue(PrinterStatusTextProperty, value); }
        }

        /// <summary>Gets or sets the page sizes</summary>
        /// <value>The page sizes.</value>
        public ObservableCollection<ImageAndValue<PageMediaSizeName>> ListOfPageMediaSize
        {
            get { return this.GetValue<ObservableCollection<ImageAndValue<PageMediaSizeName>>>(ListOfPageMediaSizeProperty); }
            set { this.SetValue(ListOfPageMediaSizeProperty, value); }
        }

        /// <summary>Gets or sets the selected page size.</summary>
        /// <value>The selected page size.</value>
        public ImageAndValue<PageMediaSizeName> SelectedPageMediaSize
        {
            get { return this.GetValue<ImageAndValue<PageMediaSizeName>>(SelectedPageMediaSizeProperty); }

            set { this.SetValue(SelectedPageMediaSizeProperty, value); }
        }
        
        /// <summary>Рулетки</summary>
        public bool BurnInRuler
        {
            get { return GetValue<bool>(BurnInRulerProperty); }

            set { SetValue(BurnInRulerProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stops the active document subscription before closing; the preview document is released
        /// later in OnClosedAsync.
        /// </summary>
        protected override Task OnClosingAsync()
        {
            this.activeDocumentSubscription.Dispose();

            return base.OnClosingAsync();
        }

        /// <summary>
        /// Collections are created before any selection is set because the change handlers read
        /// them; orientation and scaling default to their first entries, Portrait and NoScaling.
        /// </summary>
        private void InitializeFields()
        {
            // initializing collections
            this.ListOfPageMediaSize = new ObservableCollection<ImageAndValue<PageMediaSizeName>>();

            this.ListOfPrinters = new ObservableCollection<ImageAndValue<PrintQueue>>();

            // other constants
            this.CopyCount = 1;

            this.ListOfPageOrientation = new List<ImageAndValue<PageOrientation>>
                                             {
                                                 new ImageAndValue<PageOrientation>(
                                                     "..\\Resources\\Images32\\Portrait_32.png",
                                                     PageOrientation.Portrait,
                                                     ""),
                                                 new ImageAndValue<PageOrientation>(
                                                     "..\\Resources\\Images32\\Landscape_32.png",
                                                     PageOrientation.Landscape,
                                                     "")
                                             };

            // No printer is selected yet, so the orientation handler skips the commit and Preview
            // returns at once.
            this.SelectedPageOrientation = this.ListOfPageOrientation[0];

            // Scaling
            this.ListOfScaling = new List<ImageAndValue<Scaling>>
                                     {
                                         new ImageAndValue<Scaling>(
                                             "..\\Resources\\Images32\\NoFit_32.png",
                                             Scaling.NoScaling,
                                             "Print image at there actual size"),
                                         new ImageAndValue<Scaling>(
                                             "..\\Resources\\Images32\\FitToPage_32.png",
                                             Scaling.FitOnPage,
                                             "Fit image on one page")
                                     };

            this.SelectedScaling = this.ListOfScaling[0];

            // Printers must be listed before the default can be matched; selecting it triggers
            // OnSelectedPrinterChanged, which fills the status text and paper sizes.
            this.InitPrinters();
            this.SetDefaultPrinterAsCurrent();

            // The refresh interval comes from settings in milliseconds; for example a setting of
            // 5000 makes the timer tick every five seconds.
            double time =
                settingsService.GetSetting<double>("RefreshListOfPrintersMilliseconds");
            this.timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(time) };
            this.timer.Tick += this.OnTimerTick;
        }

        /// <summary>
        /// Rebuilds the printer list and selects again by FullName, because Clear replaces the
        /// items and SelectedPrinter would otherwise point at an item no longer in the list.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            string name = SelectedPrinter?.Value.FullName;
            this.InitPrinters();

            // If two listed queues share a FullName, for example one found both locally and
            // through the network pass, the first one is taken.
            var item = ListOfPrinters.FirstOrDefault(x => x.Value.FullName == name);
            // If the printer vanished from the refreshed list, SelectedPrinter keeps its old
            // object.
            if (item != null)
            {
                SelectedPrinter = item;
            }
        }

        /// <summary>
        /// Builds the list in two passes, local queues first and then installed printers not yet
        /// listed, and drops queues whose ticket cannot be read at the end.
        /// </summary>
        private void InitPrinters()
        {
            this.ListOfPrinters.Clear();

            // локальный принтер
            try
            {
                // A PrintSystemException here logs and skips the rest of the local queues, and the
                // network pass still runs.
                LocalPrintServer localPrintServer = new LocalPrintServer();

                foreach (PrintQueue printQueue in localPrintServer.GetPrintQueues())
                {
                    System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
                    document.PrinterSettings.PrinterName = printQueue.Name;

                    string status = PrinterStatusConverter.GetPrinterStatus(printQueue.QueueStatus);

                    // The "Not valid" label replaces the converted status only when the driver
                    // check fails and the queue reports no status; an invalid queue that reports a
                    // status keeps that status.
                    if (!document.PrinterSettings.IsValid && printQueue.QueueStatus == PrintQueueStatus.None)
                    {
                        status = "Not valid";
                    }

                    this.ListOfPrinters.Add(
                        new ImageAndValue<PrintQueue>(
                            "..\\Resources\\Images32\\printer_32.png",
                            printQueue,
                            status));
                }
            }
            catch (PrintSystemException err)
            {
                Log.Error(err, "Error during initialize local printers.");
            }

            // принтер удалённо
            try
            {
                // Installed printer names come from System.Drawing, so network connections appear
                // here as UNC-style names like "\\server\queue".
                List<string> networkPrinters = PrinterSettings.InstalledPrinters.Cast<string>().ToList();

                // The network pass runs only when more names are installed than queues were
                // already listed; the names of listed queues are then excluded.
                if (networkPrinters.Count > this.ListOfPrinters.Count)
                {
                    foreach (string printer in
                        networkPrinters.Except(this.ListOfPrinters.Select(x => x.Value.Name)))
                    {
                        // regex (because this GetPrintQueue does not work '/')
                        // to get the computer and queue strings.
                        // Necessary to get identical PrintQueue object
                        var parsePrinterString = Regex.Match(printer, @"(?<machine>\\\\.+?)\\(?<queue>.+)");

                        // Names without a leading double backslash fail the match and are skipped;
                        // for "\\srv\Laser" the machine group is "\\srv" and the queue group is
                        // "Laser".
                        if (parsePrinterString.Success)
                        {
                            PrintServer ps;
                            string machine = parsePrinterString.Groups["machine"].Value;

                            // A server that cannot be reached is logged and skipped, so one
                            // failing connection does not stop the remaining names.
                            try
                            {
                                ps = new PrintServer(machine);
                            }
                            catch (Exception e)
                            {
                                Log.Error(e, $"Error during initialize printer {printer}.");
                                continue;
                            }

                            // Exceptions from here on go to the outer SystemException catch, which
                            // logs and ends the network pass for all remaining names.
                            PrintQueue pq = ps.GetPrintQueue(parsePrinterString.Groups["queue"].Value);

                            System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();

                            // Validity is checked using the full network name.
                            document.PrinterSettings.PrinterName = printer;

                            var status = !document.PrinterSettings.IsValid
                                             ? "Not valid"
                                             : PrinterStatusConverter.GetPrinterStatus(pq.QueueStatus);

                            this.ListOfPrinters.Add(
                                new ImageAndValue<PrintQueue>("..\\Resources\\Images32\\printer_32.png", pq, status));
                        }
                    }
                }
            }
            catch (System.SystemException err)
            {
                Log.Error(err, "Error during initialize printers.");
            }

            // Runs after both passes so queues from either pass whose user ticket throws are
            // removed before anything is selected.
            this.PrintTicketTesting();
        }

        /// <summary>
        /// Selects the first listed queue whose FullName matches the system default and caches its
        /// ticket.
        /// </summary>
        private void SetDefaultPrinterAsCurrent()
        {
            try
            {
                PrintQueue sourcePrintQueue = System.Printing.LocalPrintServer.GetDefaultPrintQueue();

                // Only the first match is taken; later duplicates with the same FullName are
                // ignored.
                foreach (var item in ListOfPrinters.Where(item => item.Value.FullName.Equals(sourcePrintQueue.FullName)))
                {
                    SelectedPrinter = item;
                    break;
                }

                // With no default queue or no match, SelectedPrinter is still null and this line
                // throws; the empty catch leaves the selection and CurrentPrintTicket unchanged.
                this.CurrentPrintTicket = this.SelectedPrinter.Value.UserPrintTicket;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reading UserPrintTicket is the test; a queue that throws PrintQueueException is taken
        /// out of the list.
        /// </summary>
        private void PrintTicketTesting()
        {
            if (!this.ListOfPrinters.Any())
            {
                return;
            }

            // Iterates a copy from ToList because items are removed from ListOfPrinters inside the
            // loop.
            foreach (ImageAndValue<PrintQueue> printer in this.ListOfPrinters.ToList())
            {
                try
                {
                    PrintTicket temp = printer.Value.UserPrintTicket;
                }
                catch (PrintQueueException)
                {
                    this.ListOfPrinters.Remove(printer);
                }
            }
        }

        /// <summary>Инициализация коллекции размеров бумаги</summary>
        private void InitPageMediaSizeCollection()
        {
            // Does nothing without a selected printer, so the previous paper list stays in place.
            if (this.SelectedPrinter != null)
            {
                this.ListOfPageMediaSize.Clear();
                // One entry per paper size in the printer's capabilities; a size without a name is
                // listed as Unknown, and a size missing width or height gets an empty description.
                foreach (var size in this.SelectedPrinter.Value.GetPrintCapabilities().PageMediaSizeCapability)
                {
                    string description = string.Empty;
                    if (size.Width.HasValue && size.Height.HasValue)
                    {
                        description = this.TransformPageSizeToDescription(size.Width.Value, size.Height.Value);
                    }

                    this.ListOfPageMediaSize.Add(
                        new ImageAndValue<PageMediaSizeName>(
                            "..\\Resources\\Images32\\PaperSize_32.png",
                            size.PageMediaSizeName ?? PageMediaSizeName.Unknown,
                            description));
                }

                // Preselects the paper the queue's ticket already uses; if none matches,
                // SelectedPageMediaSize keeps its previous value.
                var selectedItem =
                    this.ListOfPageMediaSize.FirstOrDefault(
                        x =>
                        x.Value == this.SelectedPrinter.Value.UserPrintTicket.PageMediaSize.PageMediaSizeName);
                if (selectedItem != null)
                {
                    this.SelectedPageMediaSize = selectedItem;
                }
            }
        }

        /// <summary>
        /// Converts device-independent units at 96 per inch to centimetres, two decimals each:
        /// width 816 and height 1056 give 8.5 and 11 inches, shown as "21.59 cm x 27.94 cm".
        /// </summary>
        private string TransformPageSizeToDescription(double width, double height)
        {
            const int Dpi = 96;
            const double CentimetersPerInch = 2.54;
            double realWidth = (width / Dpi) * CentimetersPerInch;
            double realHeight = (height / Dpi) * CentimetersPerInch;

            // No format provider is given, so the decimal separator follows the current culture.
            return string.Format("{0:f2} cm x {1:f2} cm", realWidth, realHeight);
        }

        /// <summary>
        /// Releases the XPS document behind the preview once the view model has closed.
        /// </summary>
        protected override Task OnClosedAsync(bool? result)
        {
            if (this.wrapXpsDocument != null)
            {
                this.wrapXpsDocument.Dispose();
                this.wrapXpsDocument = null;
            }

            return base.OnClosedAsync(result);
        }

        /// <summary>
        /// Sets the status text, merges CurrentPrintTicket into the new queue so earlier choices
        /// carry over, then reloads paper sizes and rebuilds the preview.
        /// </summary>
        private void OnSelectedPrinterChanged()
        {
            this.PrinterStatusText = this.FillPrinterStatusText();

            // refillCollection
            this.CommitPtintSettings(this.CurrentPrintTicket);

            // Reloading paper sizes may change SelectedPageMediaSize, and that change handler
            // commits a ticket and rebuilds the preview as well.
            this.InitPageMediaSizeCollection();
            Preview();
        }

        /// <summary>
        /// Returns an empty string with no printer; otherwise a heading, a blank line and four
        /// labelled lines for status, queue name, port and comment.
        /// </summary>
        private string FillPrinterStatusText()
        {
            StringBuilder builder = new StringBuilder();

            if (this.SelectedPrinter != null)
            {
                builder.Append(PrintFile.PrinterStatus + "\n\n");

                builder.AppendLine(
                    PrintFile.Status + " " + PrinterStatusConverter.GetPrinterStatus(this.SelectedPrinter.Value.QueueStatus));
                builder.AppendLine(PrintFile.Type + " " + this.SelectedPrinter.Value.Name);
                builder.AppendLine(PrintFile.Where + " " + this.SelectedPrinter.Value.QueuePort.Name);
                builder.AppendLine(PrintFile.Comment + " " + this.SelectedPrinter.Value.Comment);
            }

            return builder.ToString();
        }

        private void OnSelectedScalingChanged()
        {
            Preview();
        }

        /// <summary>
        /// Commits a ticket that carries only the orientation, so the merge in CommitPtintSettings
        /// keeps every other setting of the queue's current ticket.
        /// </summary>
        private void OnSelectedPageOrientationChanged()
        {
            if (this.SelectedPrinter != null)
            {
                PrintTicket printTicket = new PrintTicket { PageOrientation = this.SelectedPageOrientation.Value };

                this.CommitPtintSettings(printTicket);
            }

            Preview();
        }

        /// <summary>
        /// Only a name is stored in the list, so the full PageMediaSize is taken from the printer's
        /// capabilities, first match by name; an unknown name commits nothing but still rebuilds
        /// the preview.
        /// </summary>
        private void OnSelectedPageMediaSizeChanged()
        {
            if (this.SelectedPrinter != null && this.SelectedPageMediaSize != null)
            {
                PageMediaSize pageMediaSize =
                    this.SelectedPrinter.Value.GetPrintCapabilities().PageMediaSizeCapability.FirstOrDefault(
                        x => x.PageMediaSizeName == this.SelectedPageMediaSize.Value);

                if (pageMediaSize != null)
                {
                    PrintTicket printTicket = new PrintTicket { PageMediaSize = pageMediaSize };
                    this.CommitPtintSettings(printTicket);
                }
            }

            Preview();
        }

        /// <summary>
        /// Commits the copy count as a partial ticket but does not rebuild the preview, since the
        /// page layout does not depend on it.
        /// </summary>
        private void OnCopyCountChanged()
        {
            if (this.SelectedPrinter != null)
            {
                PrintTicket printTicket = new PrintTicket { CopyCount = this.CopyCount };

                this.CommitPtintSettings(printTicket);
            }
        }

        /// <summary>
        /// The queue merges the partial ticket into its current user ticket and validates the
        /// result against its capabilities; the validated ticket replaces the user ticket.
        /// </summary>
        private void CommitPtintSettings(PrintTicket printTicket)
        {
            if (this.SelectedPrinter != null)
            {
                ValidationResult validate =
                    this.SelectedPrinter.Value.MergeAndValidatePrintTicket(
                        this.SelectedPrinter.Value.UserPrintTicket, 
                        printTicket);
                this.SelectedPrinter.Value.UserPrintTicket = validate.ValidatedPrintTicket;

                // Caching the committed ticket lets OnSelectedPrinterChanged apply the same
                // settings to the next selected printer.
                this.CurrentPrintTicket = this.SelectedPrinter.Value.UserPrintTicket;
            }
        }
        
        private static void OnBurnInRulerPropertyChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((PrintFileViewModel)sender).OnBurnInRulerPropertyChanged();
        }

        private void OnBurnInRulerPropertyChanged()
        {
            this.Preview();
        }



        /// <summary>
        /// Reads paper size and orientation from the queue's current ticket, stores the resulting
        /// page size in _pageSize and asks the active document for a new XPS document.
        /// </summary>
        private void Preview()
        {
            if (this.SelectedPrinter == null)
            {
                return;
            }

            // The old document is disposed before the new one is requested, so only one wrapper is
            // kept at a time.
            if (this.wrapXpsDocument != null)
            {
                this.wrapXpsDocument.Dispose();
                this.wrapXpsDocument = null;
            }

            // A missing ticket leaves the preview with no new document and FixedDocument
            // unchanged.
            PrintTicket printTicket = this.SelectedPrinter.Value.UserPrintTicket;
            if (printTicket == null)
            {
                return;
            }

            // A dimension the ticket leaves unset stays 0.
            double height = 0;
            double width = 0;
            if (SelectedPageOrientation.Value == PageOrientation.Landscape)
            {
                if (printTicket.PageMediaSize.Height.HasValue)
                {
                    height = printTicket.PageMediaSize.Height.Value;
                }

                if (printTicket.PageMediaSize.Width.HasValue)
                {
                    width = printTicket.PageMediaSize.Width.Value;
                }
            }
            else
            {
                if (printTicket.PageMediaSize.Width.HasValue)
                {
                    height = printTicket.PageMediaSize.Width.Value;
                }

                if (printTicket.PageMediaSize.Height.HasValue)
                {
                    width = printTicket.PageMediaSize.Height.Value;
                }
            }

            // The local names are crossed: portrait yields Size(paper width, paper height) and
            // landscape yields Size(paper height, paper width); for 816 by 1056 portrait gives 816
            // wide and 1056 high, landscape 1056 wide and 816 high.
            _pageSize = new Size(height, width);

            this.wrapXpsDocument = this.GetDocument(_pageSize, new Size(XMargin, YMargin), SelectedScaling.Value);

            // When no document comes back, FixedDocument keeps the previous sequence.
            if (this.wrapXpsDocument != null && this.wrapXpsDocument.XpsDocument != null)
            {
                this.FixedDocument = wrapXpsDocument.XpsDocument.GetFixedDocumentSequence();
            }
        }

        /// <summary>
        /// Returns a document only while the backstage is open with the print item selected; the
        /// active document decides how the image is laid out on the page.
        /// </summary>
        private WrapXpsDocument GetDocument(Size pageSize, Size pageMargin, Scaling scaling)
        {
            if (IsBackstageOpen && IsPrintBackstageItemSelected)
            {
                var topActiveDocument = this.shellService.GetActiveDocument();

                // Взять текущие опции отчёта
                var renderOptions = topActiveDocument as ElveDex.Common.Services.Interfaces.IImageEditorRenderOptions;

                if (renderOptions != null)
                {
                    // The ruler flag is set on the document before the XPS request so the rendered
                    // pages include or omit the ruler.
                    renderOptions.BurnInRuler = BurnInRuler;
                }

                var printableService = topActiveDocument as IPrintableService;

                // Returns null when the active document does not implement IPrintableService.
                return printableService?.GetXpsDocument(pageSize, pageMargin, scaling);
            }

            return null;
        }

        /// <summary>
        /// Prints the sequence already built for the preview, so the printout matches what the user
        /// sees; without a preview nothing is sent.
        /// </summary>
        private void PrintDocumentExecute()
        {
            if (this.SelectedPrinter == null)
            {
                string message = this.languageService.GetString<PrintFileViewModel>("SelectPrinter", CultureInfo.CurrentUICulture);

                // The returned task is not awaited, so the method returns while the message is
                // still being shown.
                this.messageService.ShowErrorAsync(message, string.Empty);
                return;
            }

            if (this.FixedDocument != null)
            {
                PrintQueue printQueue = this.SelectedPrinter.Value;

                // The writer is created for the selected queue, so the job goes through that
                // queue; Write runs synchronously on the calling thread.
                XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(printQueue);

                writer.Write(this.FixedDocument);
            }
        }

        /// <summary>
        /// The dialog is opened for the queue's FullName, which for network queues carries the
        /// server part.
        /// </summary>
        private void OpenPrinterPropertiesExecute()
        {
            if (this.SelectedPrinter == null)
            {
                return;
            }

            PrinterSettings printerSettings = new PrinterSettings { PrinterName = this.SelectedPrinter.Value.FullName };
            this.OpenPrinterPropertiesDialog(printerSettings);
        }

        /// <summary>
        /// Turns the queue's ticket into a DEVMODE buffer, lets the driver dialog edit it in place
        /// and applies the result only when the dialog returns 1.
        /// </summary>
        private void OpenPrinterPropertiesDialog(PrinterSettings printerSettings)
        {
            IntPtr hWnd = new WindowInteropHelper(Application.Current.MainWindow).Handle;

            PrintTicket printTicket = this.SelectedPrinter.Value.UserPrintTicket;

            PrintTicketConverter printTicketConverter =
                new PrintTicketConverter(this.SelectedPrinter.Value.FullName, this.SelectedPrinter.Value.ClientPrintSchemaVersion);

            // The byte array becomes the DEVMODE block that the native dialog reads and writes.
            byte[] devMode = printTicketConverter.ConvertPrintTicketToDevMode(printTicket, BaseDevModeType.UserDefault);
            // Pinned so the garbage collector cannot move the array while native code holds its
            // address.
            GCHandle handle = GCHandle.Alloc(devMode, GCHandleType.Pinned);
            IntPtr ptr = handle.AddrOfPinnedObject();

            // The same pointer is passed as input and output, so the dialog's changes land in the
            // devMode array itself.
            if (DocumentProperties(hWnd, IntPtr.Zero, this.SelectedPrinter.Value.FullName, ptr, ptr, 14) == 1)
            {
                // Reads the edited buffer back into a ticket; any other return value discards the
                // dialog's changes.
                printTicket = printTicketConverter.ConvertDevModeToPrintTicket(devMode);

                this.UpdateSettings(printTicket);
            }

            // Unpins the array so the garbage collector may move and collect it again.
            handle.Free();
        }

        /// <summary>
        /// Commits the dialog ticket, then aligns the page controls with it; each property set
        /// below triggers its own change handler and commit.
        /// </summary>
        private void UpdateSettings(PrintTicket printProp)
        {
            if (this.SelectedPrinter != null && printProp != null)
            {
                this.CommitPtintSettings(printProp);

                if (printProp.PageOrientation.HasValue)
                {
                    // If the dialog chose an orientation not in the list, the selection is kept.
                    var orientation =
                        this.ListOfPageOrientation.FirstOrDefault(
                            x => x.Value == printProp.PageOrientation.Value);
                    if (orientation != null)
                    {
                        this.SelectedPageOrientation = orientation;
                    }
                }

                // A missing or non-positive copy count from the ticket becomes 1.
                this.CopyCount = printProp.CopyCount > 0 ? printProp.CopyCount.Value : 1;

                // Reloads paper sizes so the selection matches the paper chosen in the dialog.
                this.InitPageMediaSizeCollection();
            }
        }

        /// <summary>
        /// Native entry point of the Windows spooler; the wide-character variant is bound by exact
        /// name, and the device name is marshalled as a UTF-16 string.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int DocumentProperties(
            IntPtr hwnd,
            IntPtr hPrinter,
            [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName,
            IntPtr pDevModeOutput,
            IntPtr pDevModeInput,
            int fMode);
        #endregion

        #region Implementation of IRecipient

        /// <summary>
        /// Delivered by the message mediator subscription set up in the constructor; a null message
        /// is ignored.
        /// </summary>
        [MessageRecipient]
        private void OnBackstageStateChanged(BackstageStateChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Stores the backstage state before the check so the timer and the preview use the new
            // value.
            this.IsBackstageOpen = message.Data;
            this.OnIsBackstageSelectedChanged();
        }
        #endregion
    }
}
