using System;
using Fluent;
using System.Windows;
using ElveDex.Common.ViewModels;
using System.Windows.Input;

namespace ElveDex.Common.Services.Ribbon
{
    /// <summary>
    /// Interface IRibbonService.
    /// </summary>
    public interface IRibbonService
    {
        #region Public Methods

        /// <summary>
        /// Registers the contextual group.
        /// </summary>
        /// <param name="groupUri">The group URI.</param>
        /// <param name="headerKey">The header key.</param>
        /// <returns>IContextualGroupRegistrationBuilder.</returns>
        IContextualGroupRegistrationBuilder RegisterContextualGroup(Uri groupUri, string headerKey);

        /// <summary>
        /// Registers the tab.
        /// </summary>
        /// <param name="tabUri">The tab URI.</param>
        /// <param name="headerKey">The header key.</param>
        /// <param name="initialVisibility">The initial visibility.</param>
        /// <returns>ITabRegistrationBuilder.</returns>
        ITabRegistrationBuilder RegisterTab(Uri tabUri, string headerKey, Visibility initialVisibility = Visibility.Visible);


        /// <summary>
        /// Registers a tab whose content comes from the given view model type instead of a header
        /// resource key; the tab is visible unless told otherwise.
        /// </summary>
        ITabRegistrationBuilder RegisterTab(Uri tabUri, Type viewModelType, Visibility initialVisibility = Visibility.Visible);
        /// <summary>
        /// Registers the backstage button.
        /// </summary>
        /// <param name="buttonUri">The button URI.</param>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns>IBackstageButtonRegistrationBuilder.</returns>
        IBackstageButtonRegistrationBuilder RegisterBackstageButton(Uri buttonUri, Type viewModelType);

        /// <summary>
        /// Registers the backstage button.
        /// </summary>
        /// <param name="buttonUri">The button URI.</param>
        /// <param name="headerKey">The header key.</param>
        /// <param name="command">The command.</param>
        /// <returns>IBackstageButtonRegistrationBuilder.</returns>
        IBackstageButtonRegistrationBuilder RegisterBackstageButton(Uri buttonUri, string headerKey, ICommand command);

        /// <summary>
        /// Registers the backstage separator.
        /// </summary>
        /// <param name="separatorUri">The separator URI.</param>
        /// <returns>IBackstageSeparatorRegistrationBuilder.</returns>
        IBackstageSeparatorRegistrationBuilder RegisterBackstageSeparator(Uri separatorUri);

        /// <summary>
        /// Registers the backstage tab.
        /// </summary>
        /// <param name="tabUri">The tab URI.</param>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns>IBackstageTabRegistrationBuilder.</returns>
        IBackstageTabRegistrationBuilder RegisterBackstageTab(Uri tabUri, Type viewModelType);

        /// <summary>
        /// Gets the ribbon tab.
        /// </summary>
        /// <param name="tabUri">The tab URI.</param>
        /// <returns>IRibbonTabViewModel.</returns>
        IRibbonTabViewModel GetRibbonTab(Uri tabUri);

        /// <summary>
        /// Brings the tab registered under this URI to the front; the URI must match the one used
        /// when registering.
        /// </summary>
        void ActivateRibbonTab(Uri tabUri);

        #endregion
    }
}
