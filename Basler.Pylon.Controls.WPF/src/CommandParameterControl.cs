using System;
using System.Windows;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;
using System.Threading;
using Basler.Pylon;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// A parameter control for a parameter of type ICommandParameter.
    /// </summary>
    [System.Windows.StyleTypedProperty(Property="ButtonStyle", StyleTargetType = typeof(System.Windows.Controls.Button))]
    public class CommandParameterControl : BaseParameterControl, IConcreteParameterControl, IDisposable
    {
        /// <summary>
        /// Initializes static members of the <see cref="CommandParameterControl"/> class.
        /// </summary>
        static CommandParameterControl()
        {
            // Without this override WPF keeps looking up the base control's style, so the theme
            // style keyed by this type would never be applied.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (CommandParameterControl),
                new FrameworkPropertyMetadata(typeof (CommandParameterControl)));

            // A class command binding is registered once for every instance, so the static handler
            // must cast the sender back to this type and forward to the virtual instance handler.
            CommandManager.RegisterClassCommandBinding(typeof(CommandParameterControl), new CommandBinding(ExecuteCommand, OnExecuteCommandExecuted));

            // add the Space and Enter key to the given object type
            CommandManager.RegisterClassInputBinding(typeof(CommandParameterControl), new InputBinding(ExecuteCommand, new KeyGesture(Key.Enter)));
            // Enter and Space both route to the same command, and OnPreviewKeyDown drops their
            // auto-repeats so holding a key executes the command only once.
            CommandManager.RegisterClassInputBinding(typeof(CommandParameterControl), new InputBinding(ExecuteCommand, new KeyGesture(Key.Space)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandParameterControl"/> class.
        /// </summary>
        public CommandParameterControl()
        {
            // Preview handling runs before the class input bindings see the key, which is what
            // lets repeated key-downs be swallowed here.
            PreviewKeyDown += OnPreviewKeyDown;
            // The timer is created stopped with both due time and period infinite; Execute arms it
            // as a one-shot each time the command runs.
            isExecutingFlagTimer = new Timer(IsExecutingFlagTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CommandParameterControl"/> class. 
        /// </summary>
        ~CommandParameterControl()
        {
            // The finalizer passes false so the managed timer is not touched; by then the timer
            // may already have been collected.
            Dispose(false);
        }


        #region routed events

        /// <summary>
        /// Notifies, if the command is going to execute.
        /// </summary>
        public event RoutedEventHandler CommandExecuting
        {
            add { AddHandler(CommandExecutingEvent, value); }
            remove { RemoveHandler(CommandExecutingEvent, value); }
        }

        #endregion


        #region dependency properties

        /// <summary>
        /// Gets or sets the Style of the button.
        /// </summary>
        public Style ButtonStyle
        {
            get { return (Style)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets if the command is currently executed.
        /// </summary>
        public bool IsCommandExecuting
        {
            get { return (bool)GetValue(IsCommandExecutingProperty); }
            set { SetValue(IsCommandExecutingProperty, value); }
        }

        #endregion


        #region private properies

        private bool IsDeviceResetCommand
        {
            // This is a substring match, so any parameter path that contains "DeviceReset" gets
            // the one-shot guard.
            get { return ParameterPath.Contains("DeviceReset"); }
        }

        /// <summary>
        /// Delay in milliseconds before IsCommandExecuting drops back to false; 200 ms keeps the
        /// busy indicator visible even when the command returns at once.
        /// </summary>
        const int IsExecutingFlagResetPeriod = 200;

        #endregion


        #region protected methods

        /// <summary>
        /// Executes the underlaying command.
        /// </summary>
        protected internal void Execute()
        {
            if (Model == null)
            {
                return;
            }

            CommandParameterModel model = Model as CommandParameterModel;
            if (model == null)
            {
                return;
            }

            // The busy flag is raised and the timer armed before the device call, so the indicator
            // shows even if Execute blocks; calling again restarts the 200 ms window.
            IsCommandExecuting = true;
            isExecutingFlagTimer.Change(IsExecutingFlagResetPeriod, Timeout.Infinite);

            model.Execute();
            // The flag is set even when the device call failed, because the model swallows
            // exceptions; after this a DeviceReset command will not run again until a new model is
            // created.
            isOnceExcecuted = true;
        }

        /// <summary>
        /// Raises the CommandExecuting routed event.
        /// </summary>
        protected void OnExecutingNotification()
        {
            RaiseEvent(new RoutedEventArgs(CommandExecutingEvent));
        }

        /// <summary>
        /// Called when the execute command for a command parameter is executing.
        /// This method is called, when the Enter key or Space is pressed down or the Execute Button is clicked.
        /// </summary>
        protected virtual void OnExecuteCommandExecuted(ExecutedRoutedEventArgs e)
        {
            // Command parameter can always be executed - even if the camera is not armed
            // Command will be disabled if it is not executable.
            if (Model == null || !Model.IsEditable)
            {
                // Non-editable models ignore the command, including the empty placeholder model.
                return;
            }
            // suppress, if this is the DeviceReset command and the command has been
            // executed once already. The command must be executed once 
            // since the GigE streaming port might not be open.
            if (isOnceExcecuted && IsDeviceResetCommand)
            {
                // Every later request for DeviceReset is dropped, so at most one reset is sent per
                // model.
                return;
            }

            // Listeners are notified before execution, so they can react before the device acts.
            OnExecutingNotification();
            Execute();
        }

        /// <summary>
        /// Static handler for the ExecuteCommand command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The executed command arguments.</param>
        private static void OnExecuteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((CommandParameterControl)sender).OnExecuteCommandExecuted(e);
        }

        /// <summary>
        /// Creates the model.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        /// <returns>A model.</returns>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            // The one-shot reset guard is tied to the model, so a new parameter or camera allows
            // DeviceReset to run once more.
            isOnceExcecuted = false;
            ICommandParameter commandParameter = parameter as ICommandParameter;

            if (commandParameter != null)
            {
                return new CommandParameterModel(commandParameter);
            }

            // A parameter of the wrong type or a null parameter falls back to the placeholder
            // model.
            return CreateEmptyModel();
        }

        /// <summary>
        /// Creates an empty model.
        /// </summary>
        /// <returns>An EmptyParameterModel</returns>
        protected override BaseParameterModel CreateEmptyModel()
        {
            string name = ParameterNameFromPath;
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                // The generic resource name is used only when neither a path-derived name nor a
                // display name exists.
                name = Basler.Pylon.Controls.Common.Properties.Resources.CommandParameterName;
            }

            return new EmptyParameterModel(new EmptyParameter(ParameterPropertyEnums.ParameterType.Command, name));
        }

        /// <summary>
        /// Looks for a parameter on the camera object.
        /// </summary>
        /// <param name="parameterPath">The path to the parameter.</param>
        /// <returns>An IParameter object. Null if the path is invalid or the parameter is not supported.</returns>
        protected override IParameter FindParameter(string parameterPath)
        {
            // The cast to CommandName selects the command-typed indexer for the lookup.
            return Camera.Parameters[(CommandName)parameterPath];
        }
        #endregion

        #region private methods

        /// <summary>
        /// Prevents key-repeat events from being sent.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">Key event arguments.</param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Space) || (e.Key == Key.Enter))
            {
                if (e.IsRepeat == true)
                {
                    // Marking repeats as handled stops them reaching the Enter and Space input
                    // bindings.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Callback method for the isExecutingFlagTimer.
        /// </summary>
        /// <param name="state">A state object.</param>
        private void IsExecutingFlagTimerCallback(object state)
        {
            // Make sure this callback is called on the Dispatcher thread
            // by invoking the method (recursive)
            if (!Dispatcher.CheckAccess())
            {
                // not the calling thread - use the dispatcher now
                Dispatcher.Invoke(new Action(() => IsExecutingFlagTimerCallback(state)));
                // Invoke is synchronous, so the timer thread waits until the UI thread has cleared
                // the flag; a dependency property can only be set on its owning thread.
                return;
            }

            // This runs only on the dispatcher thread.
            IsCommandExecuting = false;
        }

        #endregion

        #region private fields

        /// <summary>
        /// This flag is reset only in CreateModel.
        /// </summary>
        private bool isOnceExcecuted = false;

        private readonly System.Threading.Timer isExecutingFlagTimer;

        #endregion

        #region IDisposable Members

        private bool disposed = false;

        /// <summary>
        /// Dispose this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose routine to implement the Dispose-Pattern.
        /// </summary>
        /// <param name="disposing">If true then dispose all managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing, so Dispose may be called any number of times.
            if (disposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                // The timer is disposed only on the explicit path, never from the finalizer.
                isExecutingFlagTimer.Dispose();
            }

            // Release unmanaged resources

            disposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region ICommands

        /// <summary>
        /// The Execute command.
        /// </summary>
        /// <seealso cref="OnExecuteCommandExecuted(ExecutedRoutedEventArgs)"/>
        public static readonly ICommand ExecuteCommand = new RoutedCommand("Execute", typeof(CommandParameterControl));

        #endregion ICommands

        #region routed event

        /// <summary>
        /// Identifies the CommandExecuting routed event.
        /// </summary>
        public static readonly RoutedEvent CommandExecutingEvent =
            EventManager.RegisterRoutedEvent("CommandExecuting", RoutingStrategy.Bubble,
                                             typeof(RoutedEventHandler), typeof(CommandParameterControl));

        #endregion routed event

        #region dependency properties

        /// <summary>
        /// Identifies the Button style dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(CommandParameterControl), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the IsCommandExecuting dependency Property.
        /// </summary>  
        public static readonly DependencyProperty IsCommandExecutingProperty =
            DependencyProperty.Register("IsCommandExecuting", typeof(bool), typeof(CommandParameterControl), new PropertyMetadata(false));

        #endregion dependency properties
    }

    /// <summary>
    /// Model class for a Command parameter.
    /// </summary>
    public class CommandParameterModel : BaseParameterModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandParameterModel"/> class.
        /// </summary>
        /// <param name="parameter">The decorated parameter object.</param>
        public CommandParameterModel(ICommandParameter parameter)
            : base(parameter)
        {
        }

        /// <summary>
        /// Executes the underlaying command.
        /// </summary>
        public void Execute()
        {
            // A non-editable parameter is skipped without raising anything.
            if (IsEditable)
            {
                // All device exceptions are swallowed, so the caller cannot tell whether the
                // command succeeded.
                try
                {
                    ((ICommandParameter)parameter).Execute();
                }
                catch
                {
                }
            }
        }
    }
}
