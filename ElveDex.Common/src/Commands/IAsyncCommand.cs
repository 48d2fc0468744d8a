using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

using Nito.AsyncEx;

namespace ElveDex.Common.Commands
{
    /// <summary>
    /// Interface IAsyncCommand
    /// </summary>
    public interface IAsyncCommand : ICommand, INotifyPropertyChanged
    {
        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        Task ExecuteAsync(object parameter = null);

        /// <summary>
        /// Gets the execution.
        /// </summary>
        /// <value>
        /// The execution.
        /// </value>
        INotifyTaskCompletion Execution { get; }
    }
}
