using System;
using Catel.IoC;
using ElveDex.Common.IoC;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Ribbon;

namespace ElveDex
{
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Adds the application's own ribbon content. Register only queues a startable; it does its
    /// work when App.OnStartup starts all IStartable instances, adding the Help tab and the
    /// backstage entries. The backstage entries are placed by their order values, giving Info,
    /// Open, a separator, Options, About and Exit.
    /// </summary>
    public class UIModule : Common.IoC.IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterStartable<StartableWithRegister>();
        }

        private class StartableWithRegister : IStartable
        {
            private readonly IRibbonService ribbonService;

            /// <summary>
            /// Receives the ribbon service by constructor when the locator resolves the startable
            /// during startup.
            /// </summary>
            public StartableWithRegister(IRibbonService ribbonService)
            {
                this.ribbonService = ribbonService;
            }

            public void Start()
            {
                // The Help tab gets order 100000, higher than any order value used here.
                this.ribbonService.RegisterTab(
                    new Uri("ribbon:tabs/tabHelp"),
                    typeof(ViewModels.HelpRibbonTabViewModel),
                    Visibility.Visible)
                    .WithOrder(100000);
                
                this.ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/Info"), typeof(ViewModels.InfoViewModel)).WithOrder(1000);
                this.ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/Open"), typeof(ViewModels.OpenFileViewModel)).WithOrder(2000);

                this.ribbonService.RegisterBackstageSeparator(new Uri("ribbon:backstage/separator1")).WithOrder(7000);

                this.ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/Options"), typeof(ViewModels.OptionsViewModel)).WithOrder(8000);
                this.ribbonService.RegisterBackstageTab(new Uri("ribbon:backstage/About"), typeof(ViewModels.AboutViewModel)).WithOrder(9000);

                // Exit is a button rather than a tab. It passes the "ElveDex:MainWindow:Exit" key
                // together with the global exit composite command.
                this.ribbonService.RegisterBackstageButton(new Uri("ribbon:backstage/Exit"), "ElveDex:MainWindow:Exit", ViewModels.GlobalCommands.ExitCompositeCommand).WithOrder(10000);
            }
        }
    }
}
