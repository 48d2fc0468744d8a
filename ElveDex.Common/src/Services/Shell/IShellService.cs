using System;
using System.Windows;
using System.Windows.Threading;
using ElveDex.Common.ViewModels;
using Catel.MVVM;

namespace ElveDex.Common.Services.Shell
{
    /// <summary>
    /// Interface IShellService
    /// </summary>
    public interface IShellService
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is application closing.
        /// </summary>
        /// <value><c>true</c> if this instance is application closing; otherwise, <c>false</c>.</value>
        bool IsApplicationClosing { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the document.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="activate">if set to <c>true</c> [activate].</param>
        /// <returns>DockableViewModelBase.</returns>
        DockableViewModelBase ShowDocument(Uri uri, bool activate = true);

        /// <summary>
        /// Activates the existing document.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>DockableViewModelBase.</returns>
        DockableViewModelBase ActivateExistingDocument(Uri uri);

        /// <summary>
        /// Activates the tool window.
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        void ActivateToolWindow(string contentId);

        /// <summary>
        /// Gets the document view model.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>DockableViewModelBase.</returns>
        DockableViewModelBase GetDocumentViewModel(Uri uri);

        /// <summary>
        /// Closes the document.
        /// </summary>
        /// <param name="documentViewModel">The document view model.</param>
        void CloseDocument(DockableViewModelBase documentViewModel);

        /// <summary>
        /// Closes the document.
        /// </summary>
        /// <param name="uri">The URI.</param>
        void CloseDocument(Uri uri);

        /// <summary>
        /// Updates the document content.
        /// </summary>
        void UpdateDocumentContent();

        /// <summary>
        /// Opens the backstage.
        /// </summary>
        /// <param name="tabUri">The tab URI.</param>
        void OpenBackstage(Uri tabUri = null);

        /// <summary>
        /// Closes the backstage.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        void CloseBackstage(ViewModelBase viewModel);

        #endregion

        #region Methods

        /// <summary>
        /// Gets the active document.
        /// </summary>
        /// <returns>DockableViewModelBase.</returns>
        DockableViewModelBase GetActiveDocument();

        /// <summary>
        /// Gets the active document.
        /// </summary>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns>DockableViewModelBase.</returns>
        DockableViewModelBase GetActiveDocument(Type viewModelType);

        /// <summary>
        /// Gets the active document.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the t view model.</typeparam>
        /// <returns>TViewModel.</returns>
        TViewModel GetActiveDocument<TViewModel>()
            where TViewModel : DockableViewModelBase;

        /// <summary>
        /// Gets the active document observable.
        /// </summary>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns>IObservable&lt;DockableViewModelBase&gt;.</returns>
        IObservable<DockableViewModelBase> GetActiveDocumentObservable(Type viewModelType = null);

        /// <summary>
        /// Gets the document activated observable.
        /// </summary>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns>IObservable&lt;DockableViewModelBase&gt;.</returns>
        IObservable<DockableViewModelBase> GetDocumentActivatedObservable(Type viewModelType);

        /// <summary>
        /// Queues the startup action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="priority">The priority.</param>
        void QueueStartupAction(Action action, DispatcherPriority priority = DispatcherPriority.Normal);
        /// <summary>
        /// Registers the tool tab.
        /// </summary>
        /// <param name="documentViewModelType">Type of the document view model.</param>
        /// <param name="ribbonTabUri">The ribbon tab URI.</param>
        void RegisterToolTab(Type documentViewModelType, Uri ribbonTabUri);

        /// <summary>
        /// Uns the register tool tab.
        /// </summary>
        /// <param name="documentViewModelType">Type of the document view model.</param>
        void UnRegisterToolTab(Type documentViewModelType);

        #endregion
    }
}
