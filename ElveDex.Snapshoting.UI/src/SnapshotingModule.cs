using Catel.IoC;
using ElveDex.Common.IoC;
using ElveDex.Snapshoting.Control;
using ElveDex.Snapshoting.UI.Services;

namespace ElveDex.Snapshoting.UI
{
    /// <summary>
    /// Registers the snapshot service that the Capture tab and the camera's button use.
    /// </summary>
    public class SnapshotingModule : IModule
    {
        public void Register(IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType<ISnapshotingControlService, SnapshotingControlService>();
        }
    }
}
