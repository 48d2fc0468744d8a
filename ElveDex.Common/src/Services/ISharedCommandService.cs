using System;
using System.Windows.Input;

namespace ElveDex.Common.Services
{
    /// <summary>
    /// Interface ISharedCommandService
    /// </summary>
    public interface ISharedCommandService 
    {
        /// <summary>
        /// Registers the command.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="command">The command.</param>
        void RegisterCommand(Guid key, ICommand command);

        /// <summary>
        /// Unregisters the command.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="command">The command.</param>
        void UnregisterCommand(Guid key, ICommand command);

        /// <summary>
        /// Subscribes the command.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="commandHandler">The command handler.</param>
        /// <returns>IDisposable.</returns>
        IDisposable SubscribeCommand(Guid key, Action<ICommand> commandHandler);
    }
}
