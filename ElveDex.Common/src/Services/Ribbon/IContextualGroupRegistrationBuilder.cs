using System;
using System.Windows.Media;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Each With method returns this builder type, so calls chain. It declares Uri,
    /// TitleResourceKey and Order itself, without deriving from IBackstageRegistrationBuilder.
    /// </summary>
    public interface IContextualGroupRegistrationBuilder
    {
       /// <summary>
        /// Gets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; }

        /// <summary>
        /// Gets the background.
        /// </summary>
        /// <value>The background.</value>
        Brush Background { get; }

        /// <summary>
        /// Gets the border brush.
        /// </summary>
        /// <value>The border brush.</value>
        Brush BorderBrush { get; }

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
        /// Sets the order.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <returns>Builder.</returns>
        IContextualGroupRegistrationBuilder WithOrder(int order);

        /// <summary>
        /// Sets the background.
        /// </summary>
        /// <param name="background">The background.</param>
        /// <returns>Builder.</returns>
        IContextualGroupRegistrationBuilder WithBackground(Brush background);

        /// <summary>
        /// Sets the border brush.
        /// </summary>
        /// <param name="borderBrush">The border brush.</param>
        /// <returns>Builder.</returns>
        IContextualGroupRegistrationBuilder WithBorderBrush(Brush borderBrush);
    }
}
