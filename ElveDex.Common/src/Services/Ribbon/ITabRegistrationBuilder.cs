using System;
using System.Windows;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Interface ITabRegistrationBuilder.
    /// </summary>
    public interface ITabRegistrationBuilder
    {
        #region Properties

        /// <summary>
        /// Gets the title resource key.
        /// </summary>
        /// <value>The title resource key.</value>
        string TitleResourceKey { get; }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        Uri Uri { get; }

        /// <summary>
        /// Gets the order.
        /// </summary>
        /// <value>The order.</value>
        int Order { get; }

        /// <summary>
        /// Gets the initial visibility.
        /// </summary>
        /// <value>The initial visibility.</value>
        Visibility InitialVisibility { get; }

        /// <summary>
        /// Gets the type of the view model.
        /// </summary>
        /// <value>The type of the view model.</value>
        Type ViewModelType { get; }

        /// <summary>
        /// Gets the contrext group URI.
        /// </summary>
        Uri ContrextGroupUri { get; }

        #endregion

        /// <summary>
        /// Sets where the tab sits relative to other tabs; returns the same builder so calls can be
        /// chained.
        /// </summary>
        ITabRegistrationBuilder WithOrder(int order);
        /// <summary>
        /// Ties the tab to a contextual group, which must be registered under this URI through
        /// RegisterContextualGroup.
        /// </summary>
        ITabRegistrationBuilder WithContextGroup(Uri contextGroupUri);
    }
}
