/*
 * Exposes a full-screen toggle for the ribbon by following the command published under the
 * full-screen key in the shared command service, and stops following it when the view model
 * closes.
 */
using System;

using Catel.Data;
using Catel.MVVM;

using ElveDex.Common.Commands;
using ElveDex.Common.Constants;
using ElveDex.Common.Services;

namespace ElveDex.ViewOptions.UI.ViewModels
{
    public class ViewsGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Placeholder that does nothing and can never execute, so a bound control stays disabled
        /// until a real command is published.
        /// </summary>
        private readonly ToggleCommand defaultToggleCommand = new ToggleCommand(() => { }, () => false);
        private IDisposable fullScreenCommandSubscription;
        private readonly ISharedCommandService sharedCommandService;

        public ViewsGroupViewModel(ISharedCommandService sharedCommandService)
        {
            this.sharedCommandService = sharedCommandService;
            FullScreenCommand = defaultToggleCommand;

            SubscribeSharedCommands();
        }

        public static readonly PropertyData FullScreenCommandProperty = RegisterProperty("FullScreenCommand", typeof (ToggleCommand));

        public ToggleCommand FullScreenCommand
        {
            get { return GetValue<ToggleCommand>(FullScreenCommandProperty); }
            set { SetValue(FullScreenCommandProperty, value); }
        }

        protected override System.Threading.Tasks.Task OnClosingAsync()
        {
            fullScreenCommandSubscription.Dispose();
            return base.OnClosingAsync();
        }

        private void SubscribeSharedCommands()
        {
            // A null value restores the placeholder; any other value must be a ToggleCommand, or
            // the cast throws.
            fullScreenCommandSubscription = sharedCommandService.SubscribeCommand(CommandKeys.FullScreenCommand, x => { FullScreenCommand = (ToggleCommand) (x ?? defaultToggleCommand); });
        }
    }
}
