/*
 * Hosts the shell in a Fluent ribbon window that takes part in Catel's MVVM view handling through
 * a WindowLogic instance. Its ViewModelChanged and PropertyChanged events, and the WPF Loaded,
 * Unloaded and DataContextChanged events, are forwarded through the IView members. When the view
 * model closes, the window closes itself. A user close is first cancelled and turned into an
 * asynchronous save-and-close of the view model. The shell service's IsApplicationClosing flag
 * then lets the resulting second Close go through.
 */
namespace ElveDex.Views
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Catel;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.MVVM.Providers;
    using Catel.MVVM.Views;
    using Fluent;
    using ElveDex.Common.Messages;
    using ElveDex.Common.Services.Shell;

    /// <summary>
    /// Interaction logic for MainWindow.
    /// </summary>
    public partial class MainWindow : RibbonWindow, IView, IViewModelContainer, INotifyPropertyChanged
    {
        #region Fields
        private readonly WindowLogic logic;
        #endregion

        #region Constructors
        public MainWindow()
            : this(null)
        {
        }

        public MainWindow(IViewModel viewModel)
        {
            this.InitializeComponent();

            this.logic = new WindowLogic(this, null, viewModel);
            // Re-raised with the window as sender, so subscribers see the view rather than the
            // logic object.
            this.logic.ViewModelChanged += (sender, e) => this.ViewModelChanged.SafeInvoke(this, e);
            this.logic.PropertyChanged += (sender, e) => this.PropertyChanged.SafeInvoke(this, e);

            this.Loaded += (sender, e) => this.ViewLoaded.SafeInvoke(this);
            this.Unloaded += (sender, e) => this.ViewUnloaded.SafeInvoke(this);
            this.DataContextChanged += (sender, e) => this.ViewDataContextChanged.SafeInvoke(this, new DataContextChangedEventArgs(e.OldValue, e.NewValue));

            // Subscribing before the direct call means both the view model present now and any
            // later replacement get the ClosedAsync handler.
            this.ViewModelChanged += (sender, e) => this.OnViewModelChanged();
            this.OnViewModelChanged();

            // nameof yields "Title", so the window title is bound to the Title property of its
            // DataContext.
            this.SetBinding(TitleProperty, new System.Windows.Data.Binding(nameof(this.Title)));
        }
        #endregion

        #region Events
        /// <summary>
        /// These private events back the explicit IView events, whose delegate types differ from
        /// the WPF events of the same names.
        /// </summary>
        private event EventHandler<EventArgs> ViewLoaded;

        private event EventHandler<EventArgs> ViewUnloaded;

        private event EventHandler<DataContextChangedEventArgs> ViewDataContextChanged;

        public event EventHandler<EventArgs> ViewModelChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        event EventHandler<EventArgs> IView.Loaded
        {
            add { this.ViewLoaded += value; }
            remove { this.ViewLoaded -= value; }
        }

        event EventHandler<EventArgs> IView.Unloaded
        {
            add { this.ViewUnloaded += value; }
            remove { this.ViewUnloaded -= value; }
        }

        event EventHandler<DataContextChangedEventArgs> IView.DataContextChanged
        {
            add { this.ViewDataContextChanged += value; }
            remove { this.ViewDataContextChanged -= value; }
        }
        #endregion

        #region Properties
        public IViewModel ViewModel
        {
            get { return this.logic.ViewModel; }
        }

        public bool PreventViewModelCreation
        {
            get { return this.logic.PreventViewModelCreation; }
            set { this.logic.PreventViewModelCreation = value; }
        }

        object IView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

        object IView.Tag
        {
            get { return this.Tag; }
            set { this.Tag = value; }
        }

        bool IView.IsEnabled
        {
            set { this.IsEnabled = value; }
        }
        #endregion

        #region Methods
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            this.WindowState = WindowState.Maximized;
            Common.Messages.ShellContentRenderedMessage.SendWith(this);
        }

        /// <summary>
        /// The flow runs as follows. The first close sets Cancel and raises the flag, then the view
        /// model is saved and closed. Its ClosedAsync handler calls Close again, and with the flag
        /// set that call returns early and the window closes.
        /// </summary>
        protected override async void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            var shellService = ServiceLocator.Default.ResolveType<IShellService>();
            if (shellService.IsApplicationClosing)
            {
                return;
            }

            // Cancel must be set before the first await, because WPF reads it as soon as this
            // async void method returns at that await.
            e.Cancel = true;
            try
            {
                shellService.IsApplicationClosing = true;
                await System.Threading.Tasks.TaskEx.Yield();
                await this.ViewModel.SaveAndCloseViewModelAsync();
            }
            finally
            {
                // Resetting the flag means a later close again goes through the save path if the
                // view model did not close.
                shellService.IsApplicationClosing = false;
            }
        }

        private void OnViewModelChanged()
        {
            if (this.ViewModel != null && !this.ViewModel.IsClosed)
            {
                this.ViewModel.ClosedAsync += this.ViewModelClosed;
            }
        }

        private System.Threading.Tasks.Task ViewModelClosed(object sender, ViewModelClosedEventArgs e)
        {
            this.Close();
            // Close runs synchronously, so a completed task is returned.
            return System.Threading.Tasks.TaskEx.FromResult<object>(null);
        }
        #endregion
    }
}
