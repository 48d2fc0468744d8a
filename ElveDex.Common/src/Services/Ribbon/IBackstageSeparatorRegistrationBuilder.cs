namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Builder for a Backstage separator.
    /// </summary>
    public interface IBackstageSeparatorRegistrationBuilder : IBackstageRegistrationBuilder
    {
        /// <summary>
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <returns>Builder.</returns>
        IBackstageSeparatorRegistrationBuilder WithOrder(int order);
    }
}
