/*
 * A registration unit that adds its services to a Catel IServiceLocator.
 */
using Catel.IoC;

namespace ElveDex.Common.IoC
{
    public interface IModule
    {
        void Register(IServiceLocator serviceLocator);
    }
}
