using System.Windows.Input;

namespace ElveDex.Common.Commands
{
     /// <summary>
    /// Interface IAsyncCancellableCommand
    /// </summary>
    public interface IAsyncCancellableCommand : IAsyncCommand
    {
        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        ICommand CancelCommand { get; }
    }
}
