/*
 * Module registration entry point whose Register method adds nothing to the service locator.
 */
using Catel.IoC;
using ElveDex.Common.IoC;

namespace ElveDex.Backstage.UI {
    public class BackstageModule : IModule {
        public void Register(IServiceLocator serviceLocator) {
        }
    }
}
