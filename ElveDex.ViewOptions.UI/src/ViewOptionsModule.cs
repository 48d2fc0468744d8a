/*
 * Plugs the view options tab into the ribbon: registering the module only adds a startable, and
 * the tab itself is registered when that startable starts.
 */
using System;
using System.Windows;

using Catel.IoC;

using ElveDex.Common.IoC;
using ElveDex.Common.Services.Ribbon;
using ElveDex.ViewOptions.UI.ViewModels;

namespace ElveDex.ViewOptions.UI
{
    public class ViewOptionsModule : IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterStartable<StartableWithRegister>();
        }

        private class StartableWithRegister : IStartable
        {
            private readonly IRibbonService ribbonService;

            public StartableWithRegister(IRibbonService ribbonService)
            {
                this.ribbonService = ribbonService;
            }

            void IStartable.Start()
            {
                // The tab is registered by view model type with an initial visible state, and
                // WithOrder(4000) sets its place among the other tabs.
                ribbonService.RegisterTab(new Uri("ribbon:tabs/tabView"), typeof (ViewOptionsRibbonTabViewModel), Visibility.Visible)
                             .WithOrder(4000);
            }
        }
    }
}
