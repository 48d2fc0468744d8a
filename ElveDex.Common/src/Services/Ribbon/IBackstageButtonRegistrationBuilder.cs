using System;
using System.Windows.Input;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Builder for a Backstage button.
    /// </summary>
    public interface IBackstageButtonRegistrationBuilder : IBackstageRegistrationBuilder
    {
        /// <summary>
        /// Gets the type of the ViewModel.
        /// </summary>
        /// <value>The type of the ViewModel.</value>
        Type ViewModelType { get; }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        ICommand Command { get; }

        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <returns>Builder.</returns>
        IBackstageButtonRegistrationBuilder WithOrder(int order);
    }
}
