using System;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Builder for a Backstage-Tab.
    /// </summary>
    public interface IBackstageTabRegistrationBuilder : IBackstageRegistrationBuilder
    {
        /// <summary>
        /// Gets the type of the ViewModel.
        /// </summary>
        /// <value>The type of the ViewModel.</value>
        Type ViewModelType { get; }

        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <returns>Builder.</returns>
        IBackstageTabRegistrationBuilder WithOrder(int order);
    }
}
