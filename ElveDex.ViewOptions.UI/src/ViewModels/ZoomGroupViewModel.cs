/*
 * Backs the ribbon's zoom group with five commands: zoom in, zoom out, original size, fit to view
 * and full screen. Each is a WrapperCommand whose inner command is replaced whenever the shared
 * command service publishes under the matching key, while the wrapper instances themselves stay
 * the same. Subscriptions are taken in the constructor and disposed when the view model closes.
 */
using System;

using Catel.Data;
using Catel.MVVM;

using ElveDex.Common.Commands;
using ElveDex.Common.Constants;
using ElveDex.Common.Services;

namespace ElveDex.ViewOptions.UI.ViewModels
{
    public class ZoomGroupViewModel : ViewModelBase
    {
        private readonly ISharedCommandService sharedCommandService;

        private IDisposable zoomInCommandSubcription;
        private IDisposable zoomOutCommandSubcription;
        private IDisposable originalSizeCommandSubcription;
        private IDisposable fitToViewCommandSubcription;
        private IDisposable fullScreenCommandSubcription;

        public ZoomGroupViewModel(ISharedCommandService sharedCommandService)
        {
            this.sharedCommandService = sharedCommandService;

            // The wrappers must exist before subscribing, because every subscription callback
            // writes into one of them.
            ZoomInCommand = new WrapperCommand();
            ZoomOutCommand = new WrapperCommand();
            OriginalSizeCommand = new WrapperCommand();
            FitToViewCommand = new WrapperCommand();
            FullScreenCommand = new WrapperCommand();

            SubscribeSharedCommands();
        }

        public WrapperCommand FitToViewCommand { get; set; }

        public WrapperCommand OriginalSizeCommand { get; set; }

        public WrapperCommand ZoomOutCommand { get; set; }

        public WrapperCommand ZoomInCommand { get; set; }

        /// <summary>
        /// These are plain properties without change notification; bindings keep the same wrapper
        /// and only its inner command changes.
        /// </summary>
        public WrapperCommand FullScreenCommand { get; set; }

        protected override System.Threading.Tasks.Task OnClosingAsync()
        {
            // All five subscriptions are assigned in the constructor, so each one is set by the
            // time closing runs.
            zoomInCommandSubcription.Dispose();
            zoomOutCommandSubcription.Dispose();
            originalSizeCommandSubcription.Dispose();
            fitToViewCommandSubcription.Dispose();
            fullScreenCommandSubcription.Dispose();

            return base.OnClosingAsync();
        }

        private void SubscribeSharedCommands()
        {
            // Unlike the views group, the published value is passed through as is, including null,
            // with no cast or placeholder.
            zoomInCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.ZoomInCommand, x => { ZoomInCommand.Command = x; });
            zoomOutCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.ZoomOutCommand, x => { ZoomOutCommand.Command = x; });
            originalSizeCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.OriginalSizeCommand, x => { OriginalSizeCommand.Command = x; });
            fitToViewCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.FitToViewCommand, x => { FitToViewCommand.Command = x; });
            fullScreenCommandSubcription = sharedCommandService.SubscribeCommand(CommandKeys.FullScreenCommand, x => { FullScreenCommand.Command = x; });
        }
    }
}
