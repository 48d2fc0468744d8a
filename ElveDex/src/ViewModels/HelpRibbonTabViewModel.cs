namespace ElveDex.ViewModels
{
    using Catel.MVVM;
    using ElveDex.Common.Services.Help;

    /// <summary>
    /// HelpRibbonTab view model.
    /// </summary>
    public class HelpRibbonTabViewModel : ViewModelBase
    {
        private readonly IHelpService helpService;
        private Command helpCommand;

        /// <summary>Initializes a new instance of the <see cref="HelpRibbonTabViewModel"/> class.</summary>
        public HelpRibbonTabViewModel(IHelpService helpService)
        {
            // Stored without a null check; Help calls it directly.
            this.helpService = helpService;
        }

        /// <summary>
        /// Gets the help command.
        /// </summary>
        /// <value>The help command.</value>
        public Command HelpCommand
        {
            // Created once on first access and reused for later bindings.
            get { return this.helpCommand ?? (this.helpCommand = new Command(this.Help)); }
        }

        private void Help()
        {
            this.helpService.ShowHelp();
        }
    }
}
