// Stand-in for Catel's CompositeCommand and command manager (Catel.MVVM, Catel.Windows.Input): one
// command that runs every command registered with it, and named commands run by their key gesture
// in any window.
namespace Catel.MVVM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            // A registered command is never removed, because this stub lacks Catel's
            // UnregisterCommand, and it stays subscribed to its CanExecuteChanged.
            this.commands.Add(command);
            command.CanExecuteChanged += this.OnCommandCanExecuteChanged;
            this.OnCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs only when every registered command can run.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.commands.All(x => x.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            foreach (var command in this.commands.ToArray())
            {
                command.Execute(parameter);
            }
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e)
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Catel.MVVM
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using InputGesture = Catel.Windows.Input.InputGesture;

    public interface ICommandManager
    {
        void CreateCommand(string commandName, InputGesture inputGesture = null);

        void RegisterAction(string commandName, Action action);

        void RegisterCommand(string commandName, ICommand command);
    }

    public class KeyGestureCommandManager : ICommandManager
    {
        private readonly Dictionary<string, InputGesture> gestures = new Dictionary<string, InputGesture>();
        private readonly Dictionary<string, List<Action>> actions = new Dictionary<string, List<Action>>();

        public KeyGestureCommandManager()
        {
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewKeyDownEvent, new KeyEventHandler(this.OnKeyDown));
        }

        public void CreateCommand(string commandName, InputGesture inputGesture = null)
        {
            this.gestures[commandName] = inputGesture;
            this.actions[commandName] = new List<Action>();
        }

        public void RegisterAction(string commandName, Action action)
        {
            // A name not first passed to CreateCommand makes the dictionary throw
            // KeyNotFoundException here, where Catel throws InvalidOperationException.
            this.actions[commandName].Add(action);
        }

        public void RegisterCommand(string commandName, ICommand command)
        {
            this.RegisterAction(commandName, () =>
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            });
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            foreach (var gesture in this.gestures)
            {
                if (gesture.Value != null && gesture.Value.Key == key && gesture.Value.Modifiers == Keyboard.Modifiers)
                {
                    this.actions[gesture.Key].ForEach(x => x());
                    e.Handled = true;
                }
            }
        }
    }
}

namespace Catel.Windows.Input
{
    using System.Windows.Input;

    public class InputGesture
    {
        public InputGesture(Key key, ModifierKeys modifiers = ModifierKeys.None)
        {
            this.Key = key;
            this.Modifiers = modifiers;
        }

        public Key Key { get; private set; }

        public ModifierKeys Modifiers { get; private set; }
    }
}
