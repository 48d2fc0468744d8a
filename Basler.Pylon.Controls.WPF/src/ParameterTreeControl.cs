/*
 * Shows a camera's parameters as a tree held in a ParameterTreeModel and keeps that model in step
 * with the camera. Setting Camera subscribes to the camera's opened and closed events and rebuilds
 * the model; each later open or close rebuilds it again and raises ParametersLoaded. A
 * DispatcherTimer created on Loaded polls the camera's parameters once per AutoRefreshPeriod, but
 * only while polling is enabled and the camera is open. The model's selected item is mirrored into
 * the read-only Parameter property. Class-level routed commands expand or collapse categories and
 * move the selection, and the public Move methods also scroll the tree view template part so the
 * new selection is visible.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Input;
using Basler.Pylon.Controls.Common.Cameras;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.WPF.Common;
using Basler.Pylon.Controls.WPF.Primitives;

namespace Basler.Pylon.Controls.WPF
{
	/// <summary>
	/// Implements IParameterSource by publishing the parameter of the tree's selected item through
	/// Parameter and by passing UserLevel to the model. The model, the polling timer and the
	/// stopwatch belong to each instance, while the routed commands are static and shared by every
	/// instance.
	/// </summary>
	public class ParameterTreeControl: Control, IDisposable, IParameterSource
	{
		#region Private Fields
		/// <summary>
		/// Set by the first Dispose call so that the timer is stopped only once, however often
		/// Dispose runs.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Stays null until OnLoaded creates it, so the Start and Stop helpers check for null and
		/// do nothing when called before the control has loaded.
		/// </summary>
		private DispatcherTimer autoPollingTimer = null;
		/// <summary>
		/// Started in the constructor and never reset, so its elapsed milliseconds give Poll a time
		/// base that only grows. It stays null in design mode because the constructor returns
		/// before it is assigned.
		/// </summary>
		private readonly Stopwatch stopwatch = null;
		#endregion

		#region Constructors & Destructors
		/// <summary>
		/// Runs once per type. Overriding the default style key makes WPF look up this type's own
		/// template in the theme. The class command bindings apply to every instance, and their
		/// handlers receive the instance as sender.
		/// </summary>
		static ParameterTreeControl()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterTreeControl), new FrameworkPropertyMetadata(typeof(ParameterTreeControl)));
			BaseColorProperties.AddOwner(typeof(ParameterTreeControl));

			#region Register some command
			// Register RefreshDeviceListCommand
			ParameterTreeControl.RefreshDeviceListCommand = new RoutedUICommand();
			// Because the binding is registered on the class, any element inside the control's
			// template can raise this command and have it routed up to the control, with no
			// per-instance binding.
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.RefreshDeviceListCommand, OnRefreshDeviceListCommandExecute));

			// Register the ExpandSelectedCategoryCommand
			ParameterTreeControl.ExpandSelectedCategoryCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.ExpandSelectedCategoryCommand, OnExpandSelectedCategoryCommandExecute));

			// Register the ExpandAllSecondLayerCategoriesCommand
			ParameterTreeControl.ExpandAllSecondLayerCategoriesCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.ExpandAllSecondLayerCategoriesCommand, OnExpandAllSecondLayerCategoriesCommandExecute));

			ParameterTreeControl.CollapseSelectedCategoryCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.CollapseSelectedCategoryCommand, OnCollapseSelectedCategoryCommandExecute));

			// Register the CollapseAllSecondLayerCategoriesCommand
			ParameterTreeControl.CollapseAllSecondLayerCategoriesCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.CollapseAllSecondLayerCategoriesCommand, OnCollapseAllSecondLayerCategoriesCommandExecute));

			// Register OnFocusCommand
			ParameterTreeControl.OnFocusCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.OnFocusCommand, OnValueFocusCommandExecute));
			
			// Register SelectFirstParameterCommand
			ParameterTreeControl.SelectFirstParameterCommand = new RoutedUICommand();
			// Only the four selection commands have CanExecute handlers. The expand, collapse,
			// refresh and focus commands have none, so WPF treats them as always executable.
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.SelectFirstParameterCommand, OnSelectFirstParameterCommandExecute, OnSelectFirstParameterCommandCanExecute));


			// Register SelectLastParameterCommand
			ParameterTreeControl.SelectLastParameterCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.SelectLastParameterCommand, OnSelectLastParameterCommandExecute, OnSelectLastParameterCommandCanExecute));

			// Register SelectParamterUpCommand
			ParameterTreeControl.SelectParameterUpCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.SelectParameterUpCommand, OnSelectParameterUpCommandExecute, OnSelectParameterUpCommandCanExecute));
			

			// Register SelectParamterDownCommand
			ParameterTreeControl.SelectParameterDownCommand = new RoutedUICommand();
			CommandManager.RegisterClassCommandBinding(typeof(ParameterTreeControl),
																			  new CommandBinding(ParameterTreeControl.SelectParameterDownCommand, OnSelectParameterDownCommandExecute, OnSelectParameterDownCommandCanExecute));
			#endregion
		}

		/// <summary>
		/// In design mode the constructor returns at once, which leaves Model and the stopwatch
		/// null and hooks no Loaded handler; the design-mode guards in OnUserLevelChanged and
		/// OnLoaded depend on this.
		/// </summary>
		public ParameterTreeControl()
		{
			if(DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			this.Loaded += OnLoaded;

			// The model is created here rather than later, so property-changed callbacks such as
			// OnCameraPropertyChanged, which can fire during XAML initialization, always find a
			// model to update.
			Model = new ParameterTreeModel();
			// Beginner matches the default of UserLevelProperty, so the model and the property
			// agree before anyone changes the level.
			Model.SelectedUserLevel = ParameterPropertyEnums.ParameterVisibility.Beginner;
			// From now on, every selection change in the model rewrites the Parameter property
			// through ParameterTreeItemChanged.
			Model.SelectedItemChanged += ParameterTreeItemChanged;

			stopwatch = Stopwatch.StartNew();
		}

		/// <summary>
		/// The finalizer passes false, so Dispose only marks the object disposed and does not touch
		/// the timer, which belongs to the UI dispatcher and must not be used from the finalizer
		/// thread.
		/// </summary>
		~ParameterTreeControl()
		{
			Dispose(false);
		}
		#endregion

		#region  Public (API) Properties
		/// <summary>
		/// Read-only dependency property: the private setter writes through ModelPropertyKey, so
		/// only this class can replace the model, while templates can still bind to it.
		/// </summary>
		[Browsable(false)]
		internal ParameterTreeModel Model
		{
			get { return (ParameterTreeModel)GetValue(ModelProperty); }
			private set { SetValue(ModelPropertyKey, value); }
		}

		[Category("Basler")]
		public ICamera Camera
		{
			get { return (ICamera)GetValue(CameraProperty); }
			set { SetValue(CameraProperty, value); }
		}

		[Category("Basler")]
		public bool IsParameterNameVisible
		{
			get { return (bool)GetValue(IsParameterNameVisibleProperty); }
			set { SetValue(IsParameterNameVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsParameterValueVisible
		{
			get { return (bool)GetValue(IsParameterValueVisibleProperty); }
			set { SetValue(IsParameterValueVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsRefreshButtonVisible
		{
			get { return (bool)GetValue(IsRefreshButtonVisibleProperty); }
			set { SetValue(IsRefreshButtonVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsUserLevelSelectorVisible
		{
			get { return (bool)GetValue(IsUserLevelSelectorVisibleProperty); }
			set { SetValue(IsUserLevelSelectorVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsAutoRefreshVisible
		{
			get { return (bool)GetValue(IsAutoRefreshVisibleProperty); }
			set { SetValue(IsAutoRefreshVisibleProperty, value); }
		}

		/// <summary>
		/// The timer takes its interval from this value when it is created in OnLoaded; nothing
		/// shown here copies a later change into the running timer.
		/// </summary>
		[Category("Basler")]
		public TimeSpan AutoRefreshPeriod
		{
			get { return (TimeSpan)GetValue(AutoRefreshPeriodProperty); }
			set { SetValue(AutoRefreshPeriodProperty, value); }
		}

		[Category("Basler")]
		public bool IsShowDescriptionControlVisible
		{
			get { return (bool)GetValue(IsShowDescriptionControlVisibleProperty); }
			set { SetValue(IsShowDescriptionControlVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsShowDescriptionEnabled
		{
			get { return (bool)GetValue(IsShowDescriptionEnabledProperty); }
			set { SetValue(IsShowDescriptionEnabledProperty, value); }
		}

		[Category("Basler")]
		public long ParametersAutoPollingPeriod
		{
			get { return (long)GetValue(ParametersAutoPollingPeriodProperty); }
			set { SetValue(ParametersAutoPollingPeriodProperty, value); }
		}

		/// <summary>
		/// Changing this value starts or stops the timer through
		/// OnIsParametersAutoPollingEnabledPropertyChanged. Rebuilding the model checks it again.
		/// </summary>
		[Category("Basler")]
		public bool IsParametersAutoPollingEnabled
		{
			get { return (bool)GetValue(IsParametersAutoPollingEnabledProperty); }
			set { SetValue(IsParametersAutoPollingEnabledProperty, value); }
		}
		
		/// <summary>
		/// Copied into the model only by ReinitializeModel, so a new value reaches the displayed
		/// parameters on the next camera change, open or close.
		/// </summary>
		[Category("Basler")]
		public int FloatDisplayPrecision
		{
			get { return (int)GetValue(FloatDisplayPrecisionProperty); }
			set { SetValue(FloatDisplayPrecisionProperty, value); }
		}

		[Category("Basler")]
		public bool IsSearchPanelVisible
		{
			get { return (bool)GetValue(IsSearchPanelVisibleProperty); }
			set { SetValue(IsSearchPanelVisibleProperty, value); }
		}

		[Category("Basler")]
		public bool IsTitleVisible
		{
			get { return (bool)GetValue(IsTitleVisibleProperty); }
			set { SetValue(IsTitleVisibleProperty, value); }
		}

		/// <summary>
		/// Shares the auto-complete box's dependency property through AddOwner, so a template
		/// element that binds to it gets this control's value, with 3 as the default for this
		/// owner.
		/// </summary>
		[Category("Basler")]
		public int MinimumSearchPrefixLength
		{
			get { return (int)GetValue(MinimumSearchPrefixLengthProperty); }
			set { SetValue(MinimumSearchPrefixLengthProperty, value); }
		}

		[Category("Basler")]
		public int MaximalNumberOfSearchRecommendationLines
		{
			get { return (int)GetValue(MaximalNumberOfSearchRecommendationLinesProperty); }
			set { SetValue(MaximalNumberOfSearchRecommendationLinesProperty, value); }
		}

		[Category("Basler")]
		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public bool AllowDrag
		{
			get { return (bool)GetValue(AllowDragProperty); }
			set { SetValue(AllowDragProperty, value); }
		}

		[Category("Basler")]
		public bool IsHiddenPanelPinned
		{
			get { return (bool)GetValue(IsHiddenPanelPinnedProperty); }
			set { SetValue(IsHiddenPanelPinnedProperty, value); }
		}

		public SliderPopupHeightMode SliderPopupHeightMode
		{
			get { return (SliderPopupHeightMode)GetValue(SliderPopupHeightModeProperty); }
			set { SetValue(SliderPopupHeightModeProperty, value); }
		}

		public int SliderTickNumber
		{
			get { return (int)GetValue(SliderTickNumberProperty); }
			set { SetValue(SliderTickNumberProperty, value); }
		}
		#endregion Public (API) Properties

		#region Public (API) Events
		[Category("Basler")]
		public event EventHandler<EventArgs> ParametersLoaded;
		#endregion Public (API) Events

		#region Protected Event Invocators

		/// <summary>
		/// Provides derived classes an opportunity to handle the ParametersLoaded event.		
		/// Raises the ParametersLoaded event.
		/// </summary>
		/// <param name="args">Empty EventArgs to raise ParametersLoaded event.</param>
		protected virtual void OnParametersLoaded(EventArgs args)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot leave a null delegate to invoke.
			var eventHandler = ParametersLoaded;
			if(eventHandler != null)
			{
				eventHandler(this, args);
			}
		}
		#endregion Protected Event Invocators

		#region IParameterSource

		#region Public (API) Properties

		[Category("Basler")]
		public ParameterPropertyEnums.ParameterVisibility UserLevel
		{
			get { return (ParameterPropertyEnums.ParameterVisibility)GetValue(UserLevelProperty); }
			set	{ SetValue(UserLevelProperty, value); }
		}

		/// <summary>
		/// Passes the validated level to the model, which filters the tree by it. The design-mode
		/// guard is needed because Model is null there.
		/// </summary>
		static void OnUserLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if(DesignerProperties.GetIsInDesignMode(d))
			{
				return;
			}

			var control = (ParameterTreeControl)d;
			control.Model.SelectedUserLevel = (ParameterPropertyEnums.ParameterVisibility)e.NewValue;
		}

		/// <summary>
		/// Only Beginner, Expert and Guru are accepted; any other enum value fails validation, and
		/// WPF then throws ArgumentException from SetValue instead of storing it.
		/// </summary>
		static bool ValidateUserLevel(object value)
		{
			ParameterPropertyEnums.ParameterVisibility uiLevel = (ParameterPropertyEnums.ParameterVisibility)value;

			return uiLevel == ParameterPropertyEnums.ParameterVisibility.Beginner || uiLevel == ParameterPropertyEnums.ParameterVisibility.Expert  || uiLevel == ParameterPropertyEnums.ParameterVisibility.Guru;
		}

		/// <summary>
		/// Backed by a read-only dependency property; the setter writes through
		/// ParameterPropertyKey, so SetValue on ParameterProperty or a binding targeting it cannot
		/// change the value.
		/// </summary>
		public IParameter Parameter
		{
			get { return (IParameter)GetValue(ParameterProperty); }
			set { SetValue(ParameterPropertyKey, value); }
		}

		/// <summary>
		/// Static form of the read-only setter, used by ParameterTreeItemChanged to publish the
		/// current selection.
		/// </summary>
		internal static void SetParameter(DependencyObject element, IParameter value)
		{
			element.SetValue(ParameterPropertyKey, value);
		}

		public static IParameter GetParameter(DependencyObject element)
		{
			return (IParameter)element.GetValue(ParameterProperty);
		}
		#endregion Public (API) Properties

		#region Public (API) Events

		public event EventHandler<ParameterEventArgs> ParameterChanged;

		/// <summary>
		/// Event handler that is attached to the SelectedItemChanged event of the model.
		///
		/// When the model indicates that the selected item has changed this method sets the Parameter property
		/// to the parameter of the newly selected item, or to null if no parameter item is selected.
		/// </summary>
		/// <param name="sender">Model that has changed</param>
		/// <param name="e">Event args</param>
		void ParameterTreeItemChanged(object sender, EventArgs e)
		{
			// Works out the parameter from the model in the sender: the selected group's selected
			// item must be an INodeBasedItem with a non-null Node, and that node's parameter is
			// published. In every other case (no model, no group, a non-node item or a missing
			// node) Parameter is cleared to null by the final line.
			ParameterTreeModel model = sender as ParameterTreeModel;
			if(model != null)
			{
				if(model.SelectedParameterGroup != null)
				{
					INodeBasedItem nodeItem = model.SelectedParameterGroup.SelectedItem as INodeBasedItem;
					if(nodeItem != null && nodeItem.Node != null)
					{
						ParameterTreeControl.SetParameter(this, (IParameter)nodeItem.Node.Parameter);
						return;
					}
				}
			}
			ParameterTreeControl.SetParameter(this, null);
		}
		#endregion Public (API) Events

		#endregion
		
		#region Private Methods
		/// <summary>
		/// The camera and precision are copied into the model before Reinitialize, so the rebuild
		/// uses them. The timer is then made to match the new camera state. ParametersLoaded is
		/// raised on every call, including when Camera is null or closed.
		/// </summary>
		private void ReinitializeModel()
		{
			Model.Camera = Camera;
			Model.FloatDisplayPrecision = FloatDisplayPrecision;
			Model.Reinitialize(false);

			if(IsParametersAutoPollingEnabled && Camera != null && Camera.IsOpen)
			{
				StartParameterPollingTimer();
			}
			else
			{
				StopParameterPollingTimer();
			}

			OnParametersLoaded(new EventArgs());
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if(DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}

			// The DispatcherTimer constructor that takes a callback and a dispatcher starts the
			// timer at once, which is why it is stopped on the next line.
			// StartParameterPollingTimer then restarts it only if polling is enabled and the
			// camera is already open.
			autoPollingTimer = new DispatcherTimer(AutoRefreshPeriod, DispatcherPriority.Normal, OnAutoPollingTimerTick, Dispatcher);
			autoPollingTimer.Stop(); // No start to prevent first timer tick until device is opened
			StartParameterPollingTimer();
		}

		/// <summary>
		/// Stopping before the poll and starting after it means a slow poll cannot queue more
		/// ticks. Each Start begins a new interval, so with the default five-second period the next
		/// poll comes five seconds after the previous poll has finished.
		/// </summary>
		private void OnAutoPollingTimerTick(Object sender, EventArgs eventArgs)
		{
			StopParameterPollingTimer();

			PollParameters();

			// Restart timer
			StartParameterPollingTimer();
		}

		/// <summary>
		/// Rebuilds the model for the opened device. InvalidateRequerySuggested makes WPF ask the
		/// CanExecute handlers again, so the selection commands reflect the new tree without
		/// waiting for user input.
		/// </summary>
		private void OnDeviceOpened(Object sender, EventArgs e)
		{
			ReinitializeModel();
			CommandManager.InvalidateRequerySuggested();
		}

		private void OnDeviceClosed(Object sender, EventArgs e)
		{
			// The camera may report a close on a thread other than the UI thread; in that case the
			// same handler is queued on the dispatcher with the same arguments, and the method
			// returns so that the rest runs only on the UI thread.
			if(!Dispatcher.CheckAccess())
			{
				Dispatcher.BeginInvoke(new Action<Object, EventArgs>(OnDeviceClosed), sender, e);
				return;
			}
			// Stopping first keeps a pending tick from polling a camera that has just closed;
			// ReinitializeModel then rebuilds the model for the closed state and leaves the timer
			// stopped.
			StopParameterPollingTimer();
			ReinitializeModel();
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// All four conditions must hold: polling enabled, a camera set, the camera open and the
		/// timer already created by OnLoaded. Otherwise the call does nothing, and the timer keeps
		/// whatever state it already had.
		/// </summary>
		private void StartParameterPollingTimer()
		{
			if(this.IsParametersAutoPollingEnabled && Camera != null && Camera.IsOpen && autoPollingTimer != null)
			{
				autoPollingTimer.Start();
			}
		}

		private void StopParameterPollingTimer()
		{
			if(autoPollingTimer != null)
			{
				autoPollingTimer.Stop();
			}
		}

		/// <summary>
		/// Polls only an open camera, passing the stopwatch's elapsed milliseconds. Every exception
		/// from the poll is caught and dropped, so a failing camera cannot throw out of the timer
		/// tick or out of Refresh.
		/// </summary>
		private void PollParameters()
		{
			try
			{
				if(Camera != null && Camera.IsOpen)
				{
					this.Camera.Parameters.Poll(stopwatch.ElapsedMilliseconds);
				}
			}
			catch
			{
				// nop
			}
		}

		/// <summary>
		/// Returns true only when both the model and a selected parameter group exist; the
		/// CanExecute handlers call it before they ask the group whether a move is possible.
		/// </summary>
		private bool IsParameterItemSelectionPossible(ParameterTreeControl control)
		{
			if(control.Model == null)
			{
				return false;
			}

			if(control.Model.SelectedParameterGroup == null)
			{
				return false;
			}

			return true;
		}
		#endregion Private Methods

		#region Dependency Properties

		/// <summary>
		/// The key is private, so the public ModelProperty on the next line can be read and bound
		/// to but not set from outside.
		/// </summary>
		static readonly DependencyPropertyKey ModelPropertyKey = DependencyProperty.RegisterReadOnly("Model", typeof(ParameterTreeModel), typeof(ParameterTreeControl), new PropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty ModelProperty = ModelPropertyKey.DependencyProperty;

		
		/// <summary>
		/// Its change callback moves the camera event subscriptions to the new camera and rebuilds
		/// the model.
		/// </summary>
		[Category("Basler")]
		public static readonly DependencyProperty CameraProperty =
			DependencyProperty.Register("Camera", typeof(ICamera), typeof(ParameterTreeControl),
				new PropertyMetadata((object)null, OnCameraPropertyChanged));

		public static readonly DependencyProperty IsParameterNameVisibleProperty =
			DependencyProperty.Register("IsParameterNameVisible", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsParameterValueVisibleProperty =
			DependencyProperty.Register("IsParameterValueVisible", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsRefreshButtonVisibleProperty =
			DependencyProperty.Register("IsRefreshButtonVisible", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsUserLevelSelectorVisibleProperty =
			DependencyProperty.Register("IsUserLevelSelectorVisible", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsAutoRefreshVisibleProperty =
			DependencyProperty.Register("IsAutoRefreshVisible", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty AutoRefreshPeriodProperty =
			DependencyProperty.Register("AutoRefreshPeriod", typeof(TimeSpan), typeof(ParameterTreeControl),
				new PropertyMetadata(TimeSpan.FromSeconds(5)));

		public static readonly DependencyProperty IsShowDescriptionControlVisibleProperty =
			DependencyProperty.Register("IsShowDescriptionControlVisible", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsShowDescriptionEnabledProperty =
			DependencyProperty.Register("IsShowDescriptionEnabled", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty ParametersAutoPollingPeriodProperty =
			DependencyProperty.Register("ParametersAutoPollingPeriod", typeof(Int64), typeof(ParameterTreeControl),
				new PropertyMetadata((Int64)0));

		/// <summary>
		/// Defaults to true, so polling runs whenever a camera is open unless the user turns it
		/// off.
		/// </summary>
		public static readonly DependencyProperty IsParametersAutoPollingEnabledProperty =
			DependencyProperty.Register("IsParametersAutoPollingEnabled", typeof(Boolean), typeof(ParameterTreeControl),
				new PropertyMetadata(true, OnIsParametersAutoPollingEnabledPropertyChanged));

		public static readonly DependencyProperty FloatDisplayPrecisionProperty =
			DependencyProperty.Register("FloatDisplayPrecision", typeof(Int32), typeof(ParameterTreeControl), new PropertyMetadata(Constants.DefaultFloatDisplayPrecision));

		public static readonly DependencyProperty IsSearchPanelVisibleProperty =
			DependencyProperty.Register("IsSearchPanelVisible", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty IsTitleVisibleProperty =
			DependencyProperty.Register("IsTitleVisible", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(true));

		public static readonly DependencyProperty MinimumSearchPrefixLengthProperty =
			AutoCompleteBox.MinimumPrefixLengthProperty.AddOwner(typeof(ParameterTreeControl), new FrameworkPropertyMetadata(3));

		#endregion Dependency Properties (internal or only "Control" attached)

		#region Dependency Properties ("IParameterSource")

		/// <summary>
		/// The callback passes the level to the model, and ValidateUserLevel rejects levels other
		/// than the three shown there.
		/// </summary>
		public static readonly DependencyProperty UserLevelProperty =
			DependencyProperty.Register("UserLevel", typeof(ParameterPropertyEnums.ParameterVisibility), typeof(ParameterTreeControl),
				new PropertyMetadata(ParameterPropertyEnums.ParameterVisibility.Beginner, OnUserLevelChanged), ValidateUserLevel);

		// Use a key to control how the property can be modified and to create a class proprierty with a CLR
		public static readonly DependencyPropertyKey ParameterPropertyKey =
		   DependencyProperty.RegisterReadOnly("Parameter", typeof(IParameter), typeof(ParameterTreeControl), new PropertyMetadata((object)null));
		/// <summary>
		/// Public read-only identifier that templates and GetParameter use to read the selected
		/// parameter.
		/// </summary>
		public static readonly DependencyProperty ParameterProperty = ParameterPropertyKey.DependencyProperty;

		#endregion Dependency Properties ("IParameterSource")

		#region Dependency Properties ("ParameterTreeControl")

		/// <summary>
		/// Set the maximun number of items (parameter names) shown when the user types text in the searchbox - can be useful if many parameters are available.
		/// </summary>
		public static readonly DependencyProperty MaximalNumberOfSearchRecommendationLinesProperty =
			DependencyProperty.Register("MaximalNumberOfSearchRecommendationLines", typeof(Int32), typeof(ParameterTreeControl),
										new PropertyMetadata(4));

		/// <summary>
		/// Title that is shown above all control elements.
		/// </summary>
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(ParameterTreeControl), new PropertyMetadata(string.Empty));

		/// <summary>
		/// Allow dragging of the ParameterTreeControl
		/// 
		/// </summary>
		public static readonly DependencyProperty AllowDragProperty =
			DependencyProperty.Register("AllowDrag", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(false));

		/// <summary>
		/// Indicates whether the hidden panel is locked into visible state.
		/// </summary>
		public static readonly DependencyProperty IsHiddenPanelPinnedProperty =
			DependencyProperty.Register("IsHiddenPanelPinned", typeof(bool), typeof(ParameterTreeControl),
				new PropertyMetadata(false));



		/// <summary>
		/// Denotes how the ParameterSliderControl's popup will be opened in the vertical direction.
		/// </summary>
		public static readonly DependencyProperty SliderPopupHeightModeProperty =
					DependencyProperty.Register(
							"SliderPopupHeightMode",
							typeof(SliderPopupHeightMode),
							typeof(ParameterTreeControl),
							new PropertyMetadata(SliderPopupHeightMode.Max));

		/// <summary>
		/// Number of slider ticks.
		/// </summary>
		public static readonly DependencyProperty SliderTickNumberProperty =
					DependencyProperty.Register(
							"SliderTickNumber",
							typeof(Int32),
							typeof(ParameterTreeControl),
							new PropertyMetadata(5));
		#endregion Dependency Properties ("ParameterSliderControl")

		#region Commands and Command handlers

		#region ExpandAllSecondLayerCategories

		/// <summary>
		/// Expand all categories on the second layer.
		/// </summary>
		public void ExpandAllSecondLayerCategories()
		{
			// Does nothing without a model or a selected group; otherwise the group itself expands
			// its first-level categories.
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			Model.SelectedParameterGroup.ExpandFirstLevelCategories();
		}
		#endregion

		#region CollapseAllSecondLayerCategories

		/// <summary>
		/// Collapse all categories on the second layer.
		/// </summary>
		public void CollapseAllSecondLayerCategories()
		{
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			Model.SelectedParameterGroup.CollapseFirstLevelCategories();
		}
		#endregion

		#region RefreshDevice

		/// <summary>
		/// Refreshes all parameters.
		/// </summary>
		public void Refresh()
		{
			// Polls once, straight away, whether or not auto-polling is enabled or the timer is
			// running; nothing happens when the camera is missing or closed.
			this.PollParameters();
		}

		/// <summary>
		/// Returns false when there is no model or no selected group; otherwise the group decides
		/// whether a downward move is possible.
		/// </summary>
		public bool IsMoveSelectionDownPossible()
		{
			if(Model == null)
			{
				return false;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return false;
			}

			return Model.SelectedParameterGroup.IsMoveParameterSelectionDownPossible();
		}

		public void MoveSelectionDown()
		{
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			// The model moves the selection first; the tree view is then looked up by the template
			// part name and the new selection's container is scrolled to the bottom edge of the
			// view, as suits a downward move.
			Model.SelectedParameterGroup.MoveParameterSelectionDown();

			// The name must match the element name in the control template; if the template has no
			// such part, the move still happens but nothing is scrolled.
			EnhancedTreeView treeView = DependencyObjectHelper.FindChild<EnhancedTreeView>(this, "PART_ParameterTreeView");
			if(treeView != null)
			{
				// FindTreeItem returns null when no container has been generated for the selected
				// object, for example inside a collapsed category.
				TreeViewItem item = FindTreeItem(treeView, treeView.SelectedObject);

				treeView.ScrollToBottomOfView(item);
			}
		}

		public bool IsMoveSelectionUpPossible()
		{
			if(Model == null)
			{
				return false;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return false;
			}

			return Model.SelectedParameterGroup.IsMoveParameterSelectionUpPossible();
		}

		public void MoveSelectionUp()
		{
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			// An upward move scrolls the new selection to the top edge of the view, the mirror of
			// MoveSelectionDown.
			Model.SelectedParameterGroup.MoveParameterSelectionUp();

			EnhancedTreeView treeView = DependencyObjectHelper.FindChild<EnhancedTreeView>(this, "PART_ParameterTreeView");
			if(treeView != null)
			{
				TreeViewItem item = FindTreeItem(treeView, treeView.SelectedObject);

				treeView.ScrollToTopOfView(item);
			}
		}

		public void MoveSelectionToFirst()
		{
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			// Jumping to the first parameter scrolls it to the top of the view, like an upward
			// move.
			Model.SelectedParameterGroup.MoveParameterSelectionToFirst();

			EnhancedTreeView treeView = DependencyObjectHelper.FindChild<EnhancedTreeView>(this, "PART_ParameterTreeView");
			if(treeView != null)
			{
				TreeViewItem item = FindTreeItem(treeView, treeView.SelectedObject);

				treeView.ScrollToTopOfView(item);
			}
		}


		public void MoveSelectionToLast()
		{
			if(Model == null)
			{
				return;
			}

			if(Model.SelectedParameterGroup == null)
			{
				return;
			}

			// Jumping to the last parameter scrolls it to the bottom of the view, like a downward
			// move.
			Model.SelectedParameterGroup.MoveParameterSelectionToLast();

			EnhancedTreeView treeView = DependencyObjectHelper.FindChild<EnhancedTreeView>(this, "PART_ParameterTreeView");
			if(treeView != null)
			{
				TreeViewItem item = FindTreeItem(treeView, treeView.SelectedObject);

				treeView.ScrollToBottomOfView(item);
			}
		}

		/// <summary>
		/// RefreshDeviceListCommand execution handler.
		/// </summary>
		private static void OnRefreshDeviceListCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			// The hard cast relies on the class command binding, which always delivers the owning
			// control as sender.
			var control = (ParameterTreeControl)sender;

			control.Refresh();
		}
		#endregion

		#region ExpandSelectedCategory

		/// <summary>
		/// A static Command for executing the RefreshDeviceList command on the ParameterTreeControl.
		/// </summary>
		public static readonly ICommand RefreshDeviceListCommand;

		/// <summary>
		/// A static command for executing the ExpandSelectedCategoryCommand.
		/// </summary>
		public static readonly ICommand ExpandSelectedCategoryCommand;

		/// <summary>
		/// A static command for expanding all the categories on the second layer
		/// </summary>
		public static readonly ICommand ExpandAllSecondLayerCategoriesCommand;

		/// <summary>
		/// A static command for collapsing the selected category
		/// </summary>
		public static readonly ICommand CollapseSelectedCategoryCommand;

		/// <summary>
		/// A static command for collapse all the categories on the second layer
		/// </summary>
		public static readonly ICommand CollapseAllSecondLayerCategoriesCommand;

		/// <summary>
		/// A static command for selecting the item whose value got the focus.
		/// </summary>
		public static readonly ICommand OnFocusCommand;

		/// <summary>
		/// Each of these four selection commands has a CanExecute handler that checks the model and
		/// the selected group before a move is allowed.
		/// </summary>
		public static readonly ICommand SelectFirstParameterCommand;
		public static readonly ICommand SelectLastParameterCommand;
		public static readonly ICommand SelectParameterUpCommand;
		public static readonly ICommand SelectParameterDownCommand;

		/// <summary>
		/// ExpandSelectedCategoryCommand execution handler.
		/// </summary>
		private static void OnExpandSelectedCategoryCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = sender as ParameterTreeControl;
			if(control == null)
			{
				return;
			}

			ICategory category = e.Parameter as ICategory;
			if(category == null)
			{
				return;
			}

			// The category is made the selected item before it is expanded, so the selection
			// follows the category the user acted on. The command parameter must be an ICategory;
			// any other parameter does nothing.
			control.Model.SelectedParameterGroup.SelectedItem = category;
			category.IsExpanded = true;
		}
		#endregion

		private static void OnCollapseSelectedCategoryCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = sender as ParameterTreeControl;
			if(control == null)
			{
				return;
			}

			ICategory category = e.Parameter as ICategory;
			if(category == null)
			{
				return;
			}

			// Same as the expand handler, but sets IsExpanded to false after selecting the
			// category.
			control.Model.SelectedParameterGroup.SelectedItem = category;
			category.IsExpanded = false;
		}

		#region ExpandAllSecondLayerCategories
		/// <summary>
		/// ExpandAllSecondLayerCategoriesCommand execution handler.
		/// </summary>
		private static void OnExpandAllSecondLayerCategoriesCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = sender as ParameterTreeControl;
			if(control == null)
			{
				return;
			}

			// The category parameter is optional here: when it is given it becomes the selection
			// first, and in either case the first-level categories of the selected group are
			// expanded.
			ICategory category = e.Parameter as ICategory;
			if(category != null)
			{
				control.Model.SelectedParameterGroup.SelectedItem = category;
			}

			control.ExpandAllSecondLayerCategories();
		}
		#endregion


		#region CollapseAllSecondLayerCategories
		/// <summary>
		/// CollapseAllSecondLayerCategoriesCommand execution handler.
		/// </summary>
		private static void OnCollapseAllSecondLayerCategoriesCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = sender as ParameterTreeControl;
			if(control == null)
			{
				return;
			}

			// As in the expand handler, a category parameter only moves the selection; the
			// collapse itself works on the whole selected group.
			ICategory category = e.Parameter as ICategory;
			if(category != null)
			{
				control.Model.SelectedParameterGroup.SelectedItem = category;
			}

			control.CollapseAllSecondLayerCategories();
		}
		#endregion

		#region Camera Property
		/// <summary>
		/// CameraProperty changed event handler.
		/// </summary>
		/// <param name="dependencyObject"></param>
		/// <param name="dependencyPropertyChangedEventArgs"></param>
		private static void OnCameraPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			// Unsubscribing from the old camera first means a replaced camera can no longer
			// rebuild this control's model when it opens or closes. The model is rebuilt even when
			// the new value is null, which clears the camera from the model.
			var parameterTreeControl = dependencyObject as ParameterTreeControl;
			if(parameterTreeControl == null)
			{
				return;
			}

			// Register/unregister event handlers.
			if(dependencyPropertyChangedEventArgs.OldValue != null)
			{
				((ICamera)dependencyPropertyChangedEventArgs.OldValue).CameraOpened -= parameterTreeControl.OnDeviceOpened;
				((ICamera)dependencyPropertyChangedEventArgs.OldValue).CameraClosed -= parameterTreeControl.OnDeviceClosed;
			}
			if(dependencyPropertyChangedEventArgs.NewValue != null)
			{
				((ICamera)dependencyPropertyChangedEventArgs.NewValue).CameraOpened += parameterTreeControl.OnDeviceOpened;
				((ICamera)dependencyPropertyChangedEventArgs.NewValue).CameraClosed += parameterTreeControl.OnDeviceClosed;
			}

			parameterTreeControl.ReinitializeModel();
		}		
		#endregion
		
		#region IsParametersAutoPollingEnabled Change
		/// <summary>
		/// IsParametersAutoPollingEnabledProperty changed event handler.
		/// </summary>
		/// <param name="dependencyObject"></param>
		/// <param name="dependencyPropertyChangedEventArgs"></param>
		private static void OnIsParametersAutoPollingEnabledPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var parameterTreeControl = dependencyObject as ParameterTreeControl;
			if(parameterTreeControl == null)
			{
				return;
			}

			if(dependencyPropertyChangedEventArgs.NewValue == dependencyPropertyChangedEventArgs.OldValue)
			{
				return;
			}

			// The property already holds the new value when this callback runs, so it can be
			// tested directly together with the camera state.
			if(parameterTreeControl.IsParametersAutoPollingEnabled && parameterTreeControl.Camera != null && parameterTreeControl.Camera.IsOpen)
			{
				parameterTreeControl.StartParameterPollingTimer();
			}
			else
			{
				parameterTreeControl.StopParameterPollingTimer();
			}
		}
		#endregion

		#region MouseDownOnValue command
		/// <summary>
		/// Selects the item whose value editor got focus, so the tree selection and the Parameter
		/// property follow the editor the user is working in. The command parameter must be an
		/// IBaseItem.
		/// </summary>
		private static void OnValueFocusCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = sender as ParameterTreeControl;
			if(control == null)
			{
				return;
			}

			IBaseItem item = e.Parameter as IBaseItem;
			if(item == null)
			{
				return;
			}

			control.Model.SelectedParameterGroup.SelectedItem = item;
		}
		#endregion

		#region SelectFirstParameterCommand

		/// <summary>
		/// CanExecute is set to false first, so every early return leaves the command disabled;
		/// only a present model and group, plus the group's own check, can enable it.
		/// </summary>
		private static void OnSelectFirstParameterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			if(!control.IsParameterItemSelectionPossible(control))
			{
				return;
			}

			e.CanExecute = control.Model.SelectedParameterGroup.IsMoveParameterSelectionToFirstPossible();
		}

		/// <summary>
		/// Relies on CanExecute having confirmed a model and a selected group. Unlike
		/// MoveSelectionToFirst, it moves the model's selection without scrolling the tree view.
		/// </summary>
		private static void OnSelectFirstParameterCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			control.Model.SelectedParameterGroup.MoveParameterSelectionToFirst();
		}
		#endregion SelectFirstParameterCommand

		#region SelectLastParameterCommand

		private static void OnSelectLastParameterCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			if(!control.IsParameterItemSelectionPossible(control))
			{
				return;
			}

			e.CanExecute = control.Model.SelectedParameterGroup.IsMoveParameterSelectionToLastPossible();
		}

		/// <summary>
		/// Relies on the matching CanExecute check and moves the selection without scrolling,
		/// unlike MoveSelectionToLast.
		/// </summary>
		private static void OnSelectLastParameterCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			control.Model.SelectedParameterGroup.MoveParameterSelectionToLast();
		}
		#endregion SelectLastParameterCommand

		#region SelectParameterUpCommand

		private static void OnSelectParameterUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			if(!control.IsParameterItemSelectionPossible(control))
			{
				return;
			}

			e.CanExecute = control.Model.SelectedParameterGroup.IsMoveParameterSelectionUpPossible();
		}

		/// <summary>
		/// Moves the model's selection up one item without looking up the tree view or scrolling
		/// it.
		/// </summary>
		private static void OnSelectParameterUpCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			control.Model.SelectedParameterGroup.MoveParameterSelectionUp();
		}
		#endregion SelectParameterUpCommand

		#region SelectParameterDownCommand

		private static void OnSelectParameterDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;

			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			if(!control.IsParameterItemSelectionPossible(control))
			{
				return;
			}

			e.CanExecute = control.Model.SelectedParameterGroup.IsMoveParameterSelectionDownPossible();
		}

		/// <summary>
		/// Moves the model's selection down one item without looking up the tree view or scrolling
		/// it.
		/// </summary>
		private static void OnSelectParameterDownCommandExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var control = (ParameterTreeControl)sender;
			if(control == null)
			{
				return;
			}

			control.Model.SelectedParameterGroup.MoveParameterSelectionDown();
		}
		#endregion SelectParameterDownCommand

		#endregion Commands and Command handlers

		#region IDisposable Members

		/// <summary>
		/// Standard dispose pattern: the managed cleanup runs here, and the finalizer is suppressed
		/// because nothing is left for it to do.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The managed part only stops the timer; the disposed flag is set on both paths, so a
		/// second call from either Dispose or the finalizer returns at once.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if(disposed)
			{
				return;
			}

			if(disposing)
			{
				if(autoPollingTimer != null)
				{
					autoPollingTimer.Stop();
				}
			}

			disposed = true;
		}

		#endregion

		/// <summary>
		/// Searches the tree depth-first for the generated TreeViewItem of an item. It first asks
		/// this level's generator for the item directly, then recurses into each child's container.
		/// A child that has no container yields a null parent and ends that branch through the null
		/// check. For a parameter inside category B under root A: the root level has no container
		/// for it, so A's container is searched, then B's, where the generator returns it.
		/// </summary>
		private static TreeViewItem FindTreeItem(ItemsControl parent, Object itemToSelect)
		{
			if(parent == null || itemToSelect == null)
			{
				return null;
			}

			TreeViewItem container = parent.ItemContainerGenerator.ContainerFromItem(itemToSelect) as TreeViewItem;
			if(container != null)
			{
				return container;
			}

			// When there are no items the method falls through to null; otherwise it returns the
			// first match from the loop, or null after every branch has been searched.
			if(parent.Items.Count > 0)
			{
				foreach(Object root in parent.Items)
				{
					var rootItem = parent.ItemContainerGenerator.ContainerFromItem(root) as ItemsControl;

					var node = FindTreeItem(rootItem, itemToSelect);

					if(node != null)
					{
						return node;
					}
				}

				return null;
			}

			return null;
		}
	}
}
