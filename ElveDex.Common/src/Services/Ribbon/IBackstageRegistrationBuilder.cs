using System;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Builder for Backstage item
    /// </summary>
    public interface IBackstageRegistrationBuilder
    {
        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        Uri Uri { get; }

        /// <summary>
        /// Gets the title resource key.
        /// </summary>
        /// <value>The title resource key.</value>
        string TitleResourceKey { get; }

        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; }
    }

}
