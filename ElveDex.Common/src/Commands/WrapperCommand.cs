/*
 * An ICommand whose inner Command can be swapped while controls stay bound to the wrapper. Execute
 * and CanExecute forward to the current inner command, and the inner command's CanExecuteChanged
 * is raised again as the wrapper's own. With no inner command, the wrapper cannot execute and
 * Execute does nothing.
 */
using System;
using System.Windows.Input;

namespace ElveDex.Common.Commands
{
  public class WrapperCommand : ICommand
  {
    private ICommand command;
    /// <summary>
    /// Kept so that the exact delegate added to the inner command can be removed when that command
    /// is replaced.
    /// </summary>
    private EventHandler commandCanExecuteChangedHandler;

    public ICommand Command
    {
      get
      {
        return this.command;
      }

      set
      {
        // Assigning the same command again does nothing. Otherwise the handler moves from the old
        // command to the new one, and CanExecuteChanged fires so that bound controls query
        // CanExecute again.
        if (!object.Equals(this.command, value))
        {
          if (this.command != null)
          {
            this.command.CanExecuteChanged -= this.commandCanExecuteChangedHandler;
          }

          this.command = value;

          if (this.command != null)
          {
            this.commandCanExecuteChangedHandler = new EventHandler(this.OnCanExecuteChanged);
            this.command.CanExecuteChanged += this.commandCanExecuteChangedHandler;
          }

          this.RaiseCanExecuteChanged();
        }
      }
    }

    private void OnCanExecuteChanged(object sender, EventArgs e)
    {
      this.RaiseCanExecuteChanged();
    }

    #region ICommand Members

    public void Execute(object parameter)
    {
      if (this.command != null)
      {
        this.command.Execute(parameter);
      }
    }

    public bool CanExecute(object parameter)
    {
      return this.command != null && this.command.CanExecute(parameter);
    }

    public event EventHandler CanExecuteChanged;

    private void RaiseCanExecuteChanged()
    {
      var handler = this.CanExecuteChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    #endregion
  }
}
