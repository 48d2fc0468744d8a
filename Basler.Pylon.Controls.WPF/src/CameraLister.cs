using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Basler.Pylon.Controls.Common.Cameras;
using Basler.Pylon.Controls.Common.Helpers;
using Basler.Pylon.Controls.WPF.Common;


namespace Basler.Pylon.Controls.WPF
{
	/// <summary>
	/// Represents the camera selection UI element.
	/// </summary>
	[TemplatePart(Name = CameraLister.PART_REFRESH_BUTTON, Type = typeof(Button))]
	[TemplatePart(Name = CameraLister.PART_CAMERA_LIST, Type = typeof(Selector))]
	[TemplatePart(Name = CameraLister.PART_AUTOREFRESH_TOGGLEBUTTON, Type = typeof(ToggleButton))]
	public class CameraLister : Control, ICameraSource, IDisposable
	{
		#region Private constants
		/// <summary>
		/// The name of the refresh button.
		/// </summary>
		private const string PART_REFRESH_BUTTON = "PART_RefreshButton";

		/// <summary>
		/// The name of the camera list.
		/// </summary>
		private const string PART_CAMERA_LIST = "PART_CameraList";

		/// <summary>
		/// The name of the autorefresh toggle button.
		/// </summary>
		private const string PART_AUTOREFRESH_TOGGLEBUTTON = "PART_AutoRefreshToggleButton";
		#endregion Private constants

		#region Commands

		/// <summary>
		/// Refreshes the camera list.
		/// </summary>
		public static readonly ICommand RefreshCameraListCommand;

		/// <summary>
		/// Enables / Disables auto refresh.
		/// </summary>
		public static readonly ICommand AutoRefreshEnableCommand;

		/// <summary>
		/// Selects the first camera of the list.
		/// </summary>
		public static readonly ICommand SelectFirstCameraCommand;

		/// <summary>
		/// Selects the last camera of the list.
		/// </summary>
		public static readonly ICommand SelectLastCameraCommand;

		/// <summary>
		/// Selects the camera by using the absolute (zero-based) index of the list.
		/// </summary>
		public static readonly ICommand SelectCameraByIndexCommand;

		/// <summary>
		/// Selects the previous camera of the current.
		/// </summary>
		public static readonly ICommand SelectCameraUpCommand;

		/// <summary>
		/// Selects the next camera of the current.
		/// </summary>
		public static readonly ICommand SelectCameraDownCommand;
		#endregion Commands

		/// <summary>
		/// Identifies the IsAutoRefreshCheckBoxVisible dependency property.
		/// </summary>
		public static readonly DependencyProperty IsAutoRefreshCheckBoxVisibleProperty;

		/// <summary>
		/// Identifies the AutoRefreshPeriod dependency property.
		/// </summary>
		public static readonly DependencyProperty AutoRefreshPeriodProperty;

		/// <summary>
		/// Identifies the IsRefreshButtonVisible dependency property.
		/// </summary>
		public static readonly DependencyProperty IsRefreshButtonVisibleProperty;

		/// <summary>
		/// Identifies the CameraDisplayName dependency property.
		/// </summary>
		public static readonly DependencyProperty CameraDisplayNameProperty;

		/// <summary>
		/// Identifies the IsAutoRefresh dependency property.
		/// </summary>
		public static readonly DependencyProperty IsAutoRefreshProperty;
		
		/// <summary>
		/// Identifies the IsHiddenPanelPinned dependency property.
		/// </summary>
		public static readonly DependencyProperty IsHiddenPanelPinnedProperty;

		/// <summary>
		/// Identifies the IsTitleVisible dependency property
		/// </summary>
		public static readonly DependencyProperty IsTitleVisibleProperty;

		/// <summary>
		/// Identifies the Title dependency property
		/// </summary>
		public static readonly DependencyProperty TitleProperty;

		/// <summary>
		/// Identifies the CameraList dependency property key.
		/// </summary>
		private static readonly DependencyPropertyKey CameraListPropertyKey;
		
		/// <summary>
		/// Identifies the CameraList dependency property.
		/// </summary>
		public static readonly DependencyProperty CameraListProperty;

		/// <summary>
		/// Backing store for CameraList dependency property.
		/// </summary>
		private readonly ObservableCollection<ICameraModel> cameraList;

		/// <summary>
		/// Identifies the Camera dependency property.
		/// </summary>
		public static readonly DependencyProperty CameraProperty;

		/// <summary>
		/// Identifies the SelectedCameraModel dependency property.
		/// </summary>
		public static readonly DependencyProperty SelectedCameraModelProperty;

		/// <summary>
		/// Identifies the ReorderCamerasOnStateChange dependency property.
		/// </summary>
		public static readonly DependencyProperty ReorderCamerasOnStateChangeProperty;

		/// <summary>
		/// Identifies the CameraListChanged routed event.
		/// </summary>
		public static readonly RoutedEvent CameraListChangedEvent;
		
		/// <summary>
		/// Backing delegate of the CameraChanged event.
		/// </summary>
		private EventHandler<CameraEventArgs> CameraChangedEvent;

		/// <summary>
		/// Identifies the CameraOpened routed event.
		/// </summary>
		public static readonly RoutedEvent CameraOpenedEvent;
			
		/// <summary>
		/// Identifies the CameraClosed routed event.
		/// </summary>
		public static readonly RoutedEvent CameraClosedEvent;

		/// <summary>
		/// The disposed flag
		/// </summary>
		private bool disposed;
		
		/// <summary>
		/// True if the control is loaded.
		/// </summary>
		private bool isControlLoaded;

		/// <summary>
		/// The ICameraProvider instance.
		/// </summary>
		private readonly ICameraProvider cameraProvider;

		/// <summary>
		/// Implements an IEqualityComparer for ICameras.
		/// </summary>
		private static readonly IEqualityComparer<ICamera> CameraEqualityComparer = new CameraEqualityComparer();

		/// <summary>
		/// Initializes the <see cref="CameraLister"/> class.
		/// </summary>
		static CameraLister()
		{
			// Register owner for all base color properties.
			BaseColorProperties.AddOwner(typeof(CameraLister));

			// Define a default style type.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CameraLister), new FrameworkPropertyMetadata(typeof(CameraLister)));

			IsAutoRefreshCheckBoxVisibleProperty = DependencyProperty.Register("IsAutoRefreshCheckBoxVisible", typeof(bool), typeof(CameraLister), new PropertyMetadata(true));
			// The default period is 5 seconds and reaches the provider on Loaded.
			AutoRefreshPeriodProperty = DependencyProperty.Register("AutoRefreshPeriod", typeof(TimeSpan), typeof(CameraLister), new PropertyMetadata(TimeSpan.FromSeconds(5), OnAutoRefreshPeriodPropertyChanged));
			IsRefreshButtonVisibleProperty = DependencyProperty.Register("IsRefreshButtonVisible", typeof(bool), typeof(CameraLister), new PropertyMetadata(true));
			CameraDisplayNameProperty = DependencyProperty.Register("CameraDisplayName", typeof(CameraDisplayName), typeof(CameraLister), new PropertyMetadata(CameraDisplayName.FriendlyName));
			IsAutoRefreshProperty = DependencyProperty.Register("IsAutoRefresh", typeof(bool), typeof(CameraLister), new PropertyMetadata(true, OnIsAutoRefreshPropertyChanged));
			IsHiddenPanelPinnedProperty = DependencyProperty.Register("IsHiddenPanelPinned", typeof(bool), typeof(CameraLister), new PropertyMetadata(false));
			IsTitleVisibleProperty = DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(CameraLister), new PropertyMetadata(false));
			TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(CameraLister), new PropertyMetadata(string.Empty));

			// ReadOnly property (needs 2 steps).
			CameraListPropertyKey = DependencyProperty.RegisterReadOnly("CameraList", typeof(IEnumerable<ICameraModel>), typeof(CameraLister), new PropertyMetadata((PropertyChangedCallback)null));
			// CameraListProperty is the public read-only identity; writes must go through the
			// private key.
			CameraListProperty = CameraListPropertyKey.DependencyProperty;

			CameraProperty = DependencyProperty.Register("Camera", typeof(ICamera), typeof(CameraLister), new PropertyMetadata(null, OnCameraPropertyChanged));

			// Selecting a model drives the Camera property, which in turn raises CameraChanged.
			SelectedCameraModelProperty = DependencyProperty.Register("SelectedCameraModel", typeof(ICameraModel), typeof(CameraLister), new PropertyMetadata(null, OnSelectedCameraModelPropertyChanged));
			// Reordering is off by default, so the order from MergeCameraList stays fixed unless
			// this is enabled.
			ReorderCamerasOnStateChangeProperty = DependencyProperty.Register("ReorderCamerasOnStateChange", typeof(bool), typeof(CameraLister), new PropertyMetadata(false));

			// RoutedEvent
			CameraListChangedEvent = EventManager.RegisterRoutedEvent("CameraListChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CameraLister));
			CameraOpenedEvent = EventManager.RegisterRoutedEvent("CameraOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CameraLister));
			CameraClosedEvent = EventManager.RegisterRoutedEvent("CameraClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CameraLister));

			// Initialize all commands and their CommandBindings
			{
				// Refresh command
				RefreshCameraListCommand = new RoutedUICommand();
				// Class command bindings make sender the CameraLister itself, which the handlers
				// cast to.
				CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(RefreshCameraListCommand, OnRefreshCameraListCommandExecute));

				// AutoRefresh On/Off command;
				AutoRefreshEnableCommand = new RoutedUICommand();
				CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(AutoRefreshEnableCommand, OnAutoRefreshEnableCommandExecute));

				// Select Camera commands
			    SelectFirstCameraCommand = new RoutedUICommand();
			    CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(SelectFirstCameraCommand, OnSelectFirstCameraCommandExecute, OnSelectFirstCameraCommandCanExecute));

			    SelectLastCameraCommand = new RoutedUICommand();
			    CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(SelectLastCameraCommand, OnSelectLastCameraCommandExecute, OnSelectLastCameraCommandCanExecute));

			    SelectCameraByIndexCommand = new RoutedUICommand();
			    CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(SelectCameraByIndexCommand, OnSelectCameraByIndexCommandExecute, OnSelectCameraByIndexCommandCanExecute));

			    SelectCameraUpCommand = new RoutedUICommand();
			    CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(SelectCameraUpCommand, OnSelectCameraUpCommandExecute, OnSelectCameraUpCommandCanExecute));

			    SelectCameraDownCommand = new RoutedUICommand();
			    CommandManager.RegisterClassCommandBinding(typeof(CameraLister), new CommandBinding(SelectCameraDownCommand, OnSelectCameraDownCommandExecute, OnSelectCameraDownCommandCanExecute));
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CameraLister"/> class.
		/// </summary>
		public CameraLister()
			: this(new CameraProvider())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CameraLister"/> class.
		/// </summary>
		/// <param name="camProvider">The camera provider implementation.</param>
		internal CameraLister(ICameraProvider camProvider)
		{
			cameraList = new ObservableCollection<ICameraModel>();
			// Consumers get a read-only view; only this control adds, moves or removes models
			// through cameraList.
			CameraList = new ReadOnlyObservableCollection<ICameraModel>(cameraList);
			Loaded += OnCameraListerLoaded;

			// The provider is stored but not subscribed to here; subscription happens on Loaded.
			cameraProvider = camProvider;
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="CameraLister"/> class.
		/// </summary>
		~CameraLister()
		{
			// The finalizer passes false, so the provider, which may already be finalized, is not
			// touched.
			Dispose(false);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the AutoRefresh CheckBox is visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if the AutoRefresh CheckBox is visible; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool IsAutoRefreshCheckBoxVisible
		{
			get { return (bool)GetValue(IsAutoRefreshCheckBoxVisibleProperty); }
			set { SetValue(IsAutoRefreshCheckBoxVisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating how often an actualization of the camera list will be triggered.
		/// </summary>
		/// <value>
		/// The auto refresh period.
		/// </value>
		[Category("Basler")]
		public TimeSpan AutoRefreshPeriod
		{
			get { return (TimeSpan)GetValue(AutoRefreshPeriodProperty); }
			set { SetValue(AutoRefreshPeriodProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Refresh button is visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if the Refresh button is visible; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool IsRefreshButtonVisible
		{
			get { return (bool)GetValue(IsRefreshButtonVisibleProperty); }
			set { SetValue(IsRefreshButtonVisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>
		/// The display name.
		/// </value>
		[Category("Basler")]
		public CameraDisplayName CameraDisplayName
		{
			get { return (CameraDisplayName)GetValue(CameraDisplayNameProperty); }
			set { SetValue(CameraDisplayNameProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether a actualization of the camera list is triggered automatically by an internal timer.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is auto refresh; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool IsAutoRefresh
		{
			get { return (bool)GetValue(IsAutoRefreshProperty); }
			set { SetValue(IsAutoRefreshProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the hidden panel is pinned.
		/// </summary>
		/// <value>
		///   <c>true</c> if the hidden panel is pinned; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool IsHiddenPanelPinned
		{
			get { return (bool)GetValue(IsHiddenPanelPinnedProperty); }
			set { SetValue(IsHiddenPanelPinnedProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Title is visible
		/// </summary>
		/// <value>
		/// <c>true</c> if the Title is visible; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool IsTitleVisible
		{
			get { return (bool)GetValue(IsTitleVisibleProperty); }
			set { SetValue(IsTitleVisibleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the Title of the control if IsTitleVisible property is set to true.
		/// </summary>
		/// <value>
		/// The string representing the Title.
		/// </value>
		[Category("Basler")]
		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		
		/// <summary>
		/// Gets the list of found and added cameras.
		/// </summary>
		/// <value>
		/// The camera list.
		/// </value>
		public IEnumerable<ICameraModel> CameraList
		{
			get { return (IEnumerable<ICameraModel>)GetValue(CameraListProperty); }
			private set { SetValue(CameraListPropertyKey, value); }
		}

		/// <summary>
		/// Gets or sets the selected camera.
		/// </summary>
		/// <value>
		/// The selected camera.
		/// </value>
		[Browsable(false)]
		public ICamera Camera
		{
			get { return (ICamera)GetValue(CameraProperty); }
			set { SetValue(CameraProperty, value); }
		}

		/// <summary>
		/// Gets or sets the selected camera model.
		/// </summary>
		/// <value>
		/// The selected camera model.
		/// </value>
		[Browsable(false)]
		public ICameraModel SelectedCameraModel
		{
			get { return (ICameraModel)GetValue(SelectedCameraModelProperty); }
			set { SetValue(SelectedCameraModelProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the camera list is reordered on camera state change.
		/// </summary>
		/// <value>
		///   <c>true</c> if the camera list is reordered on camera state change; otherwise, <c>false</c>.
		/// </value>
		[Category("Basler")]
		public bool ReorderCamerasOnStateChange
		{
			get { return (bool)GetValue(ReorderCamerasOnStateChangeProperty); }
			set { SetValue(ReorderCamerasOnStateChangeProperty, value); }
		}

		/// <summary>
		/// Identifies the CameraListChanged routed event.
		/// </summary>
		public event RoutedEventHandler CameraListChanged
		{
			add { AddHandler(CameraListChangedEvent, value); }
			remove { RemoveHandler(CameraListChangedEvent, value); }
		}

		/// <summary>
		/// Occurs when the selected camera has changed.
		/// </summary>
		[Category("Basler")]
		public event EventHandler<CameraEventArgs> CameraChanged
		{
			add { CameraChangedEvent += value; }
			remove { CameraChangedEvent -= value; }
		}
		
		/// <summary>
		/// Called when camera changed.
		/// </summary>
		/// <param name="args">The <see cref="CameraEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCameraChanged(CameraEventArgs args)
		{
			EventHandler<CameraEventArgs> handler = CameraChangedEvent;
			if (null != handler)
			{
				handler(this, args);
			}
		}
		
		/// <summary>
		/// Identifies the CameraOpened event.
		/// </summary>
		[Category("Basler")]
		public event RoutedEventHandler CameraOpened
		{
			add { AddHandler(CameraOpenedEvent, value); }
			remove { RemoveHandler(CameraOpenedEvent, value); }
		}

		/// <summary>
		/// Identifies the CameraClosed event.
		/// </summary>
		[Category("Basler")]
		public event RoutedEventHandler CameraClosed
		{
			add { AddHandler(CameraClosedEvent, value); }
			remove { RemoveHandler(CameraClosedEvent, value); }
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>.
		/// In simplest terms, this means the method is called just before a UI element displays in an application.
		/// For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			Control cameraList = GetTemplateChild(PART_CAMERA_LIST) as Control;
			if (null == cameraList)
			{
				return;
			}

			// The handler is detached before it is attached, so applying the template again does
			// not double it. A template without the list part leaves double-click handling off.
			cameraList.MouseDoubleClick -= ListBoxOnMouseDoubleClick;
			cameraList.MouseDoubleClick += ListBoxOnMouseDoubleClick;
		}
		
		/// <summary>
		/// Closes all currently open cameras which have been found by the Search method.
		/// </summary>
		public void CloseAllCameras()
		{
			// A snapshot is taken because closing a camera raises CameraClosed, which can move
			// items in cameraList. Moving items during enumeration of the live collection would
			// throw.
			foreach (ICameraModel cameraModel in CameraList.ToArray())
			{
				if (cameraModel.Camera.IsOpen)
				{
					cameraModel.Camera.Close();
				}
			}
		}

		/// <summary>
		/// Selects the first camera of the list.
		/// </summary>
		public void MoveSelectionToFirst()
		{
			if (null == CameraList || !CameraList.Any())
			{
				return;
			}

			foreach (ICameraModel camera in CameraList)
			{
				camera.IsSelected = false;
			}

			CameraList.First().IsSelected = true;
		}

		/// <summary>
		/// Selects the last camera of the list.
		/// </summary>
		public void MoveSelectionToLast()
		{
			if (null == CameraList || !CameraList.Any())
			{
				return;
			}

			foreach (ICameraModel camera in CameraList)
			{
				camera.IsSelected = false;
			}

			CameraList.Last().IsSelected = true;
		}

		/// <summary>
		/// Selects the camera of the list by using the absolute index.
		/// </summary>
		/// <param name="index">The absolute index.</param>
		public void MoveSelectionToIndex(int index)
		{
			if (null == CameraList || !CameraList.Any())
			{
				return;
			}

			// An out-of-range index is ignored instead of throwing from ElementAt. For a list of
			// 3, only 0, 1 and 2 are accepted.
			if (index < 0 || index >= CameraList.Count())
			{
				return;
			}

			// All flags are cleared first so exactly one model ends up selected.
			foreach (ICameraModel camera in CameraList)
			{
				camera.IsSelected = false;
			}

			CameraList.ElementAt(index).IsSelected = true;
		}

		/// <summary>
		/// Moves the selection to the previous camera in the list.
		/// </summary>
		public void MoveSelectionUp()
		{
			if (null == CameraList || !CameraList.Any())
			{
				return;
			}

			// SingleOrDefault throws if more than one model is selected. The MoveSelection methods
			// keep at most one selected by clearing all flags first.
			ICameraModel selectedCamera = CameraList.SingleOrDefault(x => x.IsSelected);
			if (null == selectedCamera)
			{
				return;
			}

			// IndexOf on an IEnumerable is an extension method; a selected model found above is
			// always present in the list.
			int indexOfSelectedCamera = CameraList.IndexOf(selectedCamera);
			if (0 == indexOfSelectedCamera)
			{
				return;
			}
			
			selectedCamera.IsSelected = false;
			// This is never reached for index 0 because of the check above, so index - 1 stays in
			// range.
			CameraList.ElementAt(indexOfSelectedCamera - 1).IsSelected = true;
		}

		/// <summary>
		/// Moves the selection to the next camera in the list.
		/// </summary>
		public void MoveSelectionDown()
		{
			if (null == CameraList || !CameraList.Any())
			{
				return;
			}

			ICameraModel selectedCamera = CameraList.SingleOrDefault(x => x.IsSelected);
			if (null == selectedCamera)
			{
				return;
			}

			int indexOfSelectedCamera = CameraList.IndexOf(selectedCamera);
			if (indexOfSelectedCamera == CameraList.Count() - 1)
			{
				return;
			}
			
			selectedCamera.IsSelected = false;
			// The last-index check above keeps index + 1 within the list.
			CameraList.ElementAt(indexOfSelectedCamera + 1).IsSelected = true;
		}

		/// <summary>
		/// Refreshes the list of found and added cameras by an actualization call of the CameraProvider.
		/// </summary>
		public void Refresh()
		{
			cameraProvider.Actualize();
		}

		/// <summary>
		/// Handles changing of the IsAutoRefresh property.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnIsAutoRefreshPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			// Auto actualization is switched on the provider directly; the timer itself is owned
			// by the provider.
			cameraLister.cameraProvider.IsAutoActualizationOn = (bool)e.NewValue;
		}

		/// <summary>
		/// Handles auto refresh period changes.
		/// </summary>
		/// <param name="sender">The DependencyObject sender.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnAutoRefreshPeriodPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			// The period is truncated to whole milliseconds. For example, 1.9 ms becomes 1, and
			// the default of 5 seconds becomes 5000.
			cameraLister.cameraProvider.AutoActualizePeriod = (long)cameraLister.AutoRefreshPeriod.TotalMilliseconds;
		}
		
		/// <summary>
		/// Handles changing of the SelectedCameraModel property.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectedCameraModelPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;

			if (null != e.NewValue)
			{
				// Setting Camera here raises CameraChanged through OnCameraPropertyChanged.
				// Setting a model whose camera equals the current one changes nothing and raises
				// no event.
				cameraLister.Camera = ((ICameraModel)e.NewValue).Camera;
				return;
			}

			cameraLister.Camera = null;
		}

		/// <summary>
		/// Handles Camera property changes.
		/// </summary>
		/// <param name="sender">The DependencyObject sender.</param>
		/// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
		private static void OnCameraPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			// The event carries the new Camera value, which is null when the selection is cleared.
			cameraLister.OnCameraChanged(new CameraEventArgs(cameraLister.Camera));
		}

		/// <summary>
		/// Callback for Single-LeftMouseButtonClick for RefreshCameraListCommand.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnRefreshCameraListCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			// This is the same refresh as the public Refresh method; the provider raises
			// CameraListChanged when its set changes.
			cameraLister.cameraProvider.Actualize();
		}

		/// <summary>
		/// Callback for Single-LeftMouseButtonClick for AutoRefreshEnableCommand.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnAutoRefreshEnableCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			// This toggles the property, and its changed callback forwards the new value to the
			// provider.
			cameraLister.IsAutoRefresh = !cameraLister.IsAutoRefresh;
		}
		
		/// <summary>
		/// Callback for OnSelectFirstCameraCommand.CanExecute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectFirstCameraCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			e.CanExecute = (null != cameraLister.CameraList) && (cameraLister.CameraList.Any());
		}

		/// <summary>
		/// Callback for SelectFirstCameraCommand.Executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectFirstCameraCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			cameraLister.MoveSelectionToFirst();
		}
		
		/// <summary>
		/// Callback for OnSelectCameraCommand.CanExecute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectLastCameraCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			e.CanExecute = (null != cameraLister.CameraList) && (cameraLister.CameraList.Any());
		}

		/// <summary>
		/// Callback for SelectLastCameraCommand.Executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectLastCameraCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			cameraLister.MoveSelectionToLast();
		}

		/// <summary>
		/// Callback for SelectCameraByIndexCommand.CanExecute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraByIndexCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (null == e.Parameter)
			{
				e.CanExecute = false;
				return;
			}

			// Convert.ToInt32 also accepts numeric strings such as "2" from XAML. It throws for a
			// non-numeric string.
			int index = Convert.ToInt32(e.Parameter);
			CameraLister cameraLister = (CameraLister)sender;
			// A null list or an index outside 0 to Count - 1 disables the command.
			e.CanExecute = (null != cameraLister.CameraList) && (index >= 0) && (index < cameraLister.CameraList.Count());
		}

		/// <summary>
		/// Callback for SelectCameraByIndexCommand.Executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraByIndexCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{

			if (null == e.Parameter)
			{
				return;
			}

			int index = Convert.ToInt32(e.Parameter);
			CameraLister cameraLister = (CameraLister)sender;
			cameraLister.MoveSelectionToIndex(index);
		}

		/// <summary>
		/// Callback for OnSelectCameraUpCommand.CanExecute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The result starts as false, so every early return leaves the command disabled.
			e.CanExecute = false;
			CameraLister cameraLister = (CameraLister)sender;

			if (null == cameraLister)
			{
				return;
			}

			if (null == cameraLister.CameraList || !cameraLister.CameraList.Any())
			{
				return;
			}

			ICameraModel selectedCamera = cameraLister.CameraList.SingleOrDefault(x => x.IsSelected);
			if (null == selectedCamera)
			{
				return;
			}

			int indexOfSelectedCamera = cameraLister.CameraList.IndexOf(selectedCamera);
			// With no previous camera, the command is disabled at index 0.
			if (0 == indexOfSelectedCamera)
			{
				return;
			}

			e.CanExecute = true;
		}

		/// <summary>
		/// Callback for SelectCameraUpCommand.Executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraUpCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			cameraLister.MoveSelectionUp();
		}

		/// <summary>
		/// Callback for OnSelectCameraDownCommand.CanExecute.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The result starts as false, so every early return leaves the command disabled.
			e.CanExecute = false;
			CameraLister cameraLister = (CameraLister)sender;

			if (null == cameraLister)
			{
				return;
			}

			if (null == cameraLister.CameraList || !cameraLister.CameraList.Any())
			{
				return;
			}

			ICameraModel selectedCamera = cameraLister.CameraList.SingleOrDefault(x => x.IsSelected);
			if (null == selectedCamera)
			{
				return;
			}

			int indexOfSelectedCamera = cameraLister.CameraList.IndexOf(selectedCamera);
			// With no next camera, the command is disabled at the last index.
			if (indexOfSelectedCamera == cameraLister.CameraList.Count() - 1)
			{
				return;
			}

			e.CanExecute = true;
		}

		/// <summary>
		/// Callback for SelectCameraDownCommand.Executed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
		private static void OnSelectCameraDownCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			CameraLister cameraLister = (CameraLister)sender;
			cameraLister.MoveSelectionDown();
		}
		
		/// <summary>
		/// Handles the Loaded event of the CameraLister control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void OnCameraListerLoaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire again when the control is re-parented. This guard keeps the provider
			// handlers from being attached twice and the initial refresh from repeating.
			if (isControlLoaded)
			{
				return;
			}

			// In the designer, no provider handlers are attached and no device enumeration is
			// started.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			// The handlers are attached before Actualize, so the first enumeration already fills
			// the list and raises CameraListChanged.
			cameraProvider.CameraListChanged += CameraProviderOnCameraListChanged;
			cameraProvider.CameraChanged += CameraProviderOnCameraChanged;
			cameraProvider.CameraDisconnected += OnCameraDisconnected;
			// The property-changed callbacks fire only on change, so the current values, including
			// the defaults, are pushed to the provider here. The period is set before auto
			// actualization is switched on.
			cameraProvider.AutoActualizePeriod = (long)AutoRefreshPeriod.TotalMilliseconds;
			cameraProvider.IsAutoActualizationOn = IsAutoRefresh;
			cameraProvider.Actualize();

			isControlLoaded = true;
		}

		private void OnCameraDisconnected(object sender, CameraEventArgs e)
		{
			// Provider events may arrive on a worker thread, while cameraList and RaiseEvent need
			// the UI thread.
			if (Dispatcher.CheckAccess())
			{
				RemoveCamera(e.Camera);
				RaiseEvent(new RoutedEventArgs(CameraListChangedEvent));
				return;
			}

			// Invoke is synchronous, so the provider thread waits until the UI thread has removed
			// the camera.
			Dispatcher.Invoke((Action)delegate { OnCameraDisconnected(sender, e); });
		}

		/// <summary>
		/// Handles the CameraListChanged event of the CameraProvider control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void CameraProviderOnCameraListChanged(object sender, EventArgs e)
		{
			if (Dispatcher.CheckAccess())
			{
				MergeCameraList();
				RaiseEvent(new RoutedEventArgs(CameraListChangedEvent));
				return;
			}

			// The handler re-enters itself on the UI thread, where the CheckAccess branch then
			// runs.
			Dispatcher.Invoke((Action)delegate { CameraProviderOnCameraListChanged(sender, e); });
		}

		/// <summary>
		/// Handles the CameraChanged event of the CameraProvider control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="cameraEventArgs">The <see cref="Basler.Pylon.Controls.Common.Cameras.CameraEventArgs"/> instance containing the event data.</param>
		private void CameraProviderOnCameraChanged(object sender, CameraEventArgs cameraEventArgs)
		{
			if (Dispatcher.CheckAccess())
			{
				RefreshCameraState(cameraEventArgs.Camera);
				return;
			}

			// RefreshCameraState is called directly here instead of re-entering this handler.
			Dispatcher.Invoke((Action)delegate { RefreshCameraState(cameraEventArgs.Camera); });
		}
		
		/// <summary>
		/// Handles the MouseDoubleClick event of the camera list.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="mouseButtonEventArgs">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
		private void ListBoxOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			Point pt = mouseButtonEventArgs.GetPosition(this);

			Selector cameraList = sender as Selector;
			if (null == cameraList)
			{
				return;
			}

			// The container is looked up for SelectedCameraModel, not for the clicked item, so
			// only the currently selected camera can be opened by a double click.
			ListBoxItem selectedItem = cameraList.ItemContainerGenerator.ContainerFromItem(SelectedCameraModel) as ListBoxItem;

			// If a selected item is not available or no item is selected, then nothing is to do.
			if (null == selectedItem || null == selectedItem.Content)
			{
				return;
			}
			
			// The hit test runs on the whole control at the click point, so a double click on
			// empty list space or on a scrollbar is not treated as a click on the selected item.
			var hittedElements = VisualTreeHelper.HitTest(this, pt);

			// Only if the mouse button was pressed upon an visible selected item, we will handle the double click.
			bool wasClickedOnSelectedItem = IsClickedOnSelectedListBoxItem(hittedElements.VisualHit, selectedItem);
			if (!wasClickedOnSelectedItem)
			{
				return;
			}

			ICameraModel cameraModel = (ICameraModel)selectedItem.Content;

			// When the switcher is on, the double click does nothing and the switcher handles
			// opening.
			if (cameraModel.IsOpenCameraSwitcherOn)
			{
				return;
			}

			// Only a camera in the Found state is opened. Double-clicking an open, paused or
			// unknown camera has no effect.
			if (cameraModel.CameraState != CameraState.Found)
			{
				return;
			}

			// The model itself is passed as the command parameter.
			cameraModel.OpenCloseCameraCommand.Execute(cameraModel);
		}

		/// <summary>
		/// Merges the camera list by updating the camera models.
		/// </summary>
		private void MergeCameraList()
		{
			// GetRemovedCameras returns a materialized list, so removing items from cameraList
			// inside this loop does not invalidate the sequence being enumerated.
			var removedCameras = GetRemovedCameras();
			foreach (var removedCamera in removedCameras)
			{
				// Remove the cameras to clean up events.
				RemoveCamera(removedCamera);
			}

			// Removal runs first so the new-camera check compares against the list without stale
			// entries.
			IEnumerable<ICamera> newCameras = GetNewCameras();

			// Cameras are grouped by IsOpen. A lookup returns an empty sequence for a missing key,
			// so each loop below simply does nothing when no camera falls into its group.
			var newCamerasLookup = newCameras.ToLookup(c => c.IsOpen, camera => new CameraModel(camera, CameraDisplayName));
			
			// Sort new opened cameras by display name (descending because we add every new camera-model at begin)...
			foreach (CameraModel camera in newCamerasLookup[true].OrderByDescending(x => x.DisplayName))
			{
				// Add event-handlers.
				camera.Camera.CameraOpened += OnCameraOpened;
				// Each new model is inserted at index 0, so walking the names in descending order
				// leaves them ascending at the top. For names A, B and C, the inserts run C, B, A
				// and the list reads A, B, C.
				camera.Camera.CameraClosed += OnCameraClosed;

				// ... and add each new found and opened camera to the begin of the list.
				cameraList.Insert(0, camera);
			}

			// Sort found cameras by display name...
			foreach (CameraModel camera in newCamerasLookup[false].Where(x => x.CameraState == CameraState.Found).OrderBy(x => x.DisplayName))
			{
				// Add event-handlers.
				camera.Camera.CameraOpened += OnCameraOpened;
				// Found cameras are appended after the opened ones, in ascending name order.
				camera.Camera.CameraClosed += OnCameraClosed;

				// ... and add each new found camera to the list.
				cameraList.Add(camera);
			}

			// Sort other cameras by display name...
			foreach (CameraModel camera in newCamerasLookup[false].Where(x => x.CameraState == CameraState.Paused || x.CameraState == CameraState.Unknown).OrderBy(x => x.DisplayName))
			{
				// Add event-handlers.
				camera.Camera.CameraOpened += OnCameraOpened;
				// Paused and unknown cameras are appended last. This matches the layout that the
				// reorder logic assumes.
				camera.Camera.CameraClosed += OnCameraClosed;

				// ... and add each other camera to the end of the list.
				cameraList.Add(camera);
			}
		}

		/// <summary>
		/// Removes the camera.
		/// </summary>
		/// <param name="camera">The camera.</param>
		private void RemoveCamera(ICamera camera)
		{
			// The handlers are detached before the model is dropped, so a removed camera no longer
			// raises open or close events into this control.
			camera.CameraOpened -= OnCameraOpened;
			camera.CameraClosed -= OnCameraClosed;
			// Matching here is by reference, while the merge uses the equality comparer. If no
			// model holds this camera, cameraModel is null and Remove returns false without
			// changing the list.
			ICameraModel cameraModel = cameraList.SingleOrDefault(x => ReferenceEquals(x.Camera, camera));
			cameraList.Remove(cameraModel);
		}

		/// <summary>
		/// Gets the removed cameras.
		/// </summary>
		/// <returns>IEnumerable with ICameras to remove.</returns>
		private IEnumerable<ICamera> GetRemovedCameras()
		{
			var list = CameraList.Select(x => x.Camera).Except(cameraProvider.Cameras, CameraEqualityComparer).ToList();
			return list;
		}

		/// <summary>
		/// Gets all new cameras to add.
		/// </summary>
		/// <returns>IEnumerable with ICameras to add.</returns>
		private IEnumerable<ICamera> GetNewCameras()
		{
			var list = cameraProvider.Cameras.Except(CameraList.Select(x => x.Camera), CameraEqualityComparer).ToList();
			return list;
		}

		/// <summary>
		/// Called when a Camera is opened.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnCameraOpened(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				// The open and close events come from the camera and can fire on any thread.
				// Invoke blocks the caller until the UI work is done.
				Dispatcher.Invoke((Action)delegate { OnCameraOpened(sender, e); });
				return;
			}

			ICamera camera = (ICamera)sender;
			// The routed event is raised before reordering, so handlers still see the old list
			// order.
			RaiseEvent(new CameraRoutedEventArgs(CameraOpenedEvent, camera));

			if (ReorderCamerasOnStateChange)
			{
				int index = cameraList.FindIndex(x => CameraEqualityComparer.Equals(x.Camera, camera));

				// Move the opened camera to the top of the list
				if (0 <= index)
				{
					// The opened camera moves to the top, in line with the order built by
					// MergeCameraList.
					cameraList.Move(index, 0);
				}
			}
		}

		/// <summary>
		/// Called when a Camera is closed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnCameraClosed(object sender, EventArgs e)
		{
			if (!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke((Action)delegate { OnCameraClosed(sender, e); });
				return;
			}

			ICamera camera = (ICamera)sender;
			RaiseEvent(new CameraRoutedEventArgs(CameraClosedEvent, camera));

			if (ReorderCamerasOnStateChange)
			{
				// A camera that is not in the list yields -1 and is left alone.
				int indexOfCameraToSort = cameraList.FindIndex(x => CameraEqualityComparer.Equals(x.Camera, camera));

				if (0 <= indexOfCameraToSort)
				{
					// Look for the first paused or unknown camera
					int position = cameraList.FindIndex(x => x.CameraState == CameraState.Paused || x.CameraState == CameraState.Unknown);

					// Positions of 0 and -1 both take the else branch. A result of 0 means the
					// first paused or unknown camera is at the top, and -1 means there is none;
					// either way the closed camera goes to the end.
					if (0 < position)
					{
						// If a position is found move the camera just before that position
						cameraList.Move(indexOfCameraToSort, position - 1);
					}
					else
					{
						// Else move the camera to the last position of the list
						cameraList.Move(indexOfCameraToSort, cameraList.Count - 1);
					}
				}
			}
		}
		
		/// <summary>
		/// Refreshes the camera state.
		/// </summary>
		/// <param name="camera">The camera.</param>
		private void RefreshCameraState(ICamera camera)
		{
			// Refresh the state of the found camera
			ICameraModel cameraState = CameraList.SingleOrDefault(x => x.Camera.CameraInfo[CameraInfoKey.SerialNumber] == camera.CameraInfo[CameraInfoKey.SerialNumber]);

			if (null == cameraState)
			{
				return;
			}

			if (ReorderCamerasOnStateChange)
			{
				// Assumptions: 
				// All unknown and paused cameras are located at the end of list, opened cameras at the top and the rest in between.
			    switch (cameraState.CameraState)
			    {
			        case CameraState.Unknown:
			        case CameraState.Paused:
			            {
			                int index = cameraList.FindIndex(x => CameraEqualityComparer.Equals(x.Camera, camera));
			                if (0 <= index)
			                {
			                    cameraList.Move(index, cameraList.Count - 1);
			                }
			            }

			            break;
			        case CameraState.Found:
			            {
			                int indexOfFoundCamera = cameraList.FindIndex(x => CameraEqualityComparer.Equals(x.Camera, camera));
			                if (0 <= indexOfFoundCamera)
			                {
			                    // Move the camera to the position of the first paused or unknown camera, if there is one
			                    int position = cameraList.FindIndex(x => x.CameraState == CameraState.Paused || x.CameraState == CameraState.Unknown);

			                    if (0 <= position)
			                    {
			                        // Only move the camera if it is not yet on the desired position
			                        if (position - indexOfFoundCamera < 0 || position - indexOfFoundCamera > 1)
			                        {
			                            // The move targets the index of the first paused or
			                            // unknown camera, so a found camera that sat below the
			                            // paused block moves up to the block's start.
			                            cameraList.Move(indexOfFoundCamera, position);
			                        }
			                    }
			                }
			            }

			            break;
			    }

			}

			// The state is refreshed after any reordering, so the model's state is updated only
			// once the list position is settled.
			cameraState.RefreshState();
		}

		/// <summary>
		/// Determines whether a MouseButton event was clicked upon a selected ListBoxItem.
		/// </summary>
		/// <param name="clickedObject">The clicked visual.</param>
		/// <param name="selectedItem">The selected item.</param>
		/// <returns>True if the user clicked on a selected ListBoxItem, else false</returns>
		private bool IsClickedOnSelectedListBoxItem(DependencyObject clickedObject, ListBoxItem selectedItem)
		{
			// Only the nearest ListBoxItem ancestor of the hit decides the result. A hit inside
			// any other item returns false at once, and a hit outside every item ends at the root
			// with false.
			DependencyObject current = VisualTreeHelper.GetParent(clickedObject);
			while (null != current)
			{
				current = VisualTreeHelper.GetParent(current);
				ListBoxItem listBoxItem = current as ListBoxItem;
				if (null == listBoxItem)
				{
					continue;
				}

				ICameraModel clickedModel = listBoxItem.Content as ICameraModel;
				ICameraModel selectedModel = selectedItem.Content as ICameraModel;
				if (null != clickedModel && Equals(clickedModel, selectedModel))
				{
					return true;
				}

				return false;
			}

			return false;
		}
		
		/// <summary>
		/// Releases all resources used by this <see cref="CameraLister"/> instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed because the provider has already been released.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing after the first.
			if (disposed)
			{
				return;
			}

			// The provider is disposed only on an explicit Dispose call, never from the finalizer.
			if (disposing)
			{
				((IDisposable)cameraProvider).Dispose();
			}

			disposed = true;
		}
	}
}
