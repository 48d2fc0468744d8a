/*
 * Keeps the info panel's Content and IsEnabled in step with the shell's active document, and also
 * fills them on request from ShowInfoMessage. For active-document changes, an info provider is
 * resolved from the document view model's type and asked for info from that view model. For
 * messages, it is resolved from the document type carried in the message and asked for info by
 * URI, after which the backstage Info page is opened. Every Content change runs OnContentChanged,
 * which saves and closes the replaced view model.
 */
namespace ElveDex.ViewModels
{
    using System;
    using System.Runtime.CompilerServices;
    using Catel.Data;
    using Catel.MVVM;
    using Common.Messages;
    using Common.Services.Shell;
    using Common.ViewModels;
    using Microsoft.Runtime.CompilerServices;

    public class InfoViewModel : ViewModelBase
    {
        public static readonly PropertyData ContentProperty = RegisterProperty(nameof(Content), typeof(ViewModelBase), null, OnContentChanged, true, true, true);
        public static readonly PropertyData IsEnabledProperty = RegisterProperty<bool>(nameof(IsEnabled), typeof(bool), false, null, true, true, true);
        private readonly IShellService shellService;
        private readonly IInfoResolver infoResolver;

        public InfoViewModel(IShellService shellService, IInfoResolver infoResolver, Catel.Messaging.IMessageMediator messageMediator)
        {
            this.shellService = shellService;
            this.infoResolver = infoResolver;
            shellService.GetActiveDocumentObservable().Subscribe(this.OnActiveDocumentChanged);

            messageMediator.Register<ShowInfoMessage>(this, this.OnShowInfoMessage);
        }

        private void OnActiveDocumentChanged(DockableViewModelBase viewModel)
        {
            // The early returns only disable the panel and leave Content unchanged, so the
            // previous info stays assigned.
            if (viewModel == null)
            {
                this.IsEnabled = false;
                return;
            }

            var infoProvider = this.infoResolver.GetInfoProvider(viewModel.GetType()); //resolve info provider for active document type
            if (infoProvider == null)
            {
                this.IsEnabled = false;
                return;
            }

            var info = infoProvider.GetInfo(viewModel); //get information
            // A provider that returns null still sets Content to null, so the old content is saved
            // and closed.
            this.IsEnabled = info != null; //activate button if viewModel provides info
            this.Content = info;
        }

        private void OnShowInfoMessage(ShowInfoMessage message)
        {
            var data = message?.Data;
            if (data == null)
            {
                return;
            }

            var infoProvider = this.infoResolver.GetInfoProvider(data.DocumentType); //resolve info provider for the message's document type
            // Providers that cannot look up info by URI are skipped. Unlike the active-document
            // path, IsEnabled is left as it was on these early returns.
            if (infoProvider == null || !infoProvider.CanGetInfoByUri)
            {
                return;
            }

            var viewModel = infoProvider.GetInfo(data.DocumentUri);
            if (viewModel == null)
            {
                return;
            }

            this.Content = viewModel;
            this.IsEnabled = true;
            this.shellService.OpenBackstage(new Uri("ribbon:backstage/Info"));
        }

        public ViewModelBase Content
        {
            get { return this.GetValue<ViewModelBase>(ContentProperty); }
            private set { this.SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Because this is async void, SetValue returns before the old view model has finished
        /// saving and closing.
        /// </summary>
        private static async void OnContentChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            // Only dockable view models are saved and closed. Any other replaced value is simply
            // dropped.
            var oldViewModel = e.OldValue as DockableViewModelBase;
            if (oldViewModel != null)
            {
                await oldViewModel.SaveAndCloseViewModelAsync();
            }
        }

        public bool IsEnabled
        {
            get { return this.GetValue<bool>(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }
    }
}
