// Stand-in for Catel's CompositeCommand (Catel.MVVM): one command that runs every command
// registered with it.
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
