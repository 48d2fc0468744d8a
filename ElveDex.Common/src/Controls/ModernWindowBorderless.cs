using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.MVVM.Providers;
using Catel.MVVM.Views;
using Catel.Windows;
using Catel.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using System.Threading.Tasks;

namespace ElveDex.Common.Controls
{
    /// <summary>
    /// A Catel data window built on a ModernUI window; Catel's WindowLogic ties the view model to
    /// the window's DataContext, and the window closes itself when the view model closes.
    /// </summary>
    public class ModernWindowBorderless  : ModernWindow, IDataWindow
    {
        #region Fields
        private readonly WindowLogic _logic;
		#endregion

		#region Constructors
        public ModernWindowBorderless(IViewModel viewModel)
        {
            // Every event subscription below depends on _logic, so it must be created first.
            _logic = new WindowLogic(this, null, viewModel);
			
			// Events from the logic object are raised again with this window as sender, so
			// subscribers see the window rather than the logic object.
			_logic.ViewModelChanged += (sender, e) => EventHandlerExtensions.SafeInvoke(ViewModelChanged, this, e);
            ((ObservableObject)_logic).PropertyChanged += (sender, e) => EventHandlerExtensions.SafeInvoke(PropertyChanged, this, e);

            // The WPF events are forwarded to the explicit IView events that Catel subscribes to
            // through the interface.
            Loaded += (sender, e) => EventHandlerExtensions.SafeInvoke(_viewLoaded, this);
            Unloaded += (sender, e) => EventHandlerExtensions.SafeInvoke(_viewUnloaded, this);
            DataContextChangedHelper.AddDataContextChangedHandler(this, (sender, e) => EventHandlerExtensions.SafeInvoke(_viewDataContextChanged, this, new DataContextChangedEventArgs(e.OldValue, e.NewValue)));

            ViewModelChanged += (sender, e) => OnViewModelChanged();
            // Called directly because WindowLogic may already have attached a view model before
            // the ViewModelChanged handler was added.
            OnViewModelChanged();

            ResizeMode = ResizeMode.NoResize;
            // Throws if the application resources lack a "BlankWindow" style, since the cast fails
            // on a missing key.
            Style = (Style)Application.Current.Resources["BlankWindow"];
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The title is bound to a Title property of the DataContext, normally the view model.
            this.SetBinding(TitleProperty, new Binding("Title"));

        }

		#endregion
        
		#region Properties
		/// <summary>
        /// Gets the view model.
        /// </summary>
        public IViewModel ViewModel
        {
            get { return _logic.ViewModel; }
        }
        #endregion

		#region Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs whenever the view model changes.
        /// </summary>
        public event EventHandler<EventArgs> ViewModelChanged;

        #region IView Loaded implementation

        /// <summary>
        /// Backing member that stores the event handler for the Loaded event.
        /// </summary>
        /// <remarks>
        /// It is recommended to use the class ViewExtensions and it's extension
        /// methods to subscribe to the events, since that is a lot easier to
        /// use.
        /// </remarks>
        public event EventHandler<EventArgs> _viewLoaded;

        event EventHandler<EventArgs> IView.Loaded
        {
            add
            {
                _viewLoaded += value;
            }

            remove
            {
                _viewLoaded -= value;
            }
        }
        #endregion

        #region IView Unloaded implementation

        /// <summary>
        /// Backing member that stores the event handler for the Unloaded event.
        /// </summary>
        /// <remarks>
        /// It is recommended to use the class ViewExtensions and it's extension
        /// methods to subscribe to the events, since that is a lot easier to
        /// use.
        /// </remarks>
        public event EventHandler<EventArgs> _viewUnloaded;

        event EventHandler<EventArgs> IView.Unloaded
        {
            add
            {
                _viewUnloaded += value;
            }

            remove
            {
                _viewUnloaded -= value;
            }
        }
        #endregion

        #region IView DataContextChanged implementation

        /// <summary>
        /// Backing member that stores the event handler for the DataContextChanged event.
        /// </summary>
        /// <remarks>
        /// It is recommended to use the class ViewExtensions and it's extension
        /// methods to subscribe to the events, since that is a lot easier to
        /// use.
        /// </remarks>
        public event EventHandler<DataContextChangedEventArgs> _viewDataContextChanged;

        event EventHandler<DataContextChangedEventArgs> IView.DataContextChanged
        {
            add
            {
                _viewDataContextChanged += value;
            }

            remove
            {
                _viewDataContextChanged -= value;
            }

        }
        #endregion
        #endregion
		
		#region Methods
		/// <summary>
		/// Subscribes only to an open view model; a closed one never raises ClosedAsync. An earlier
		/// view model stays subscribed when it is replaced.
		/// </summary>
		private void OnViewModelChanged()
        {
            if ((ViewModel != null) &&
                (!ViewModel.IsClosed))
            {
                ViewModel.ClosedAsync += ViewModelClosed;
            }
        }

        private Task ViewModelClosed(object sender, ViewModelClosedEventArgs e)
        {
            // Returns an already completed task because closing the window finishes synchronously.
            Close();
            return TaskEx.FromResult<object>(null);
        }
        #endregion

        #region IView
        object IView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        object IView.Tag
        {
            get
            {
                return base.Tag;
            }
            set
            {
                base.Tag = value;
            }
        }

        /// <summary>
        /// Sets whether the control is enabled or not.
        /// </summary>
        /// <value><c>true</c> if the control is enabled; otherwise, <c>false</c>.</value>
        bool IView.IsEnabled
        {
            set
            {
                base.IsEnabled = value;
            }
        }
        #endregion
    }
}
