namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using ElveDex.Common.Commands;
    using ElveDex.Common.Constants;
    using ElveDex.Common.Services;

    using Catel.Data;
    using Catel.MVVM;

    /// <summary>
    /// Save button view model.
    /// </summary>
    public class SaveButtonViewModel : ViewModelBase
    {
        /// <summary>
        /// The save command subcribtion.
        /// </summary>
        private readonly IDisposable saveCommandSubcribtion;

        /// <summary>
        /// The save command.
        /// </summary>
        private ICommand saveCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveButtonViewModel"/> class.
        /// </summary>
        /// <param name="sharedCommandService">
        /// The shared command service.
        /// </param>
        public SaveButtonViewModel(ISharedCommandService sharedCommandService)
        {
            // A placeholder command is set first so the button binds to something before the
            // shared service supplies the real save command.
            this.SaveCommand = new WrapperCommand();

            // Every command published under the save key replaces the current one, and the
            // property change lets the button rebind to it.
            this.saveCommandSubcribtion = sharedCommandService.SubscribeCommand(CommandKeys.SaveCommand, x => { this.SaveCommand = x; });
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand;
            }

            private set
            {
                // Only a different command raises a change notification, so republishing the same
                // instance does not rebind the button.
                if (Equals(value, saveCommand))
                {
                    return;
                }

                saveCommand = value;
                RaisePropertyChanged(() => SaveCommand);
            }
        }

        /// <summary>
        /// Called when the view model gets closed asynchronously.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        protected override Task OnClosingAsync()
        {
            // Ending the subscription here stops the shared service from setting commands on a
            // closed view model.
            this.saveCommandSubcribtion.Dispose();

            return base.OnClosingAsync();
        }
    }
}
