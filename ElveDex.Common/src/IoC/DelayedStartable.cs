/*
 * Base for startables whose work is deferred. The explicit IStartable.Start only hands the
 * protected abstract Start to the shell service's startup-action queue at Priority, which is
 * Normal unless a subclass overrides it.
 */
using System.Windows.Threading;

using ElveDex.Common.Services.Shell;

namespace ElveDex.Common.IoC
{
  public abstract class DelayedStartable : IStartable
  {
    private readonly IShellService shellService;

    #region Contructors

    protected DelayedStartable(IShellService shellService)
    {
      this.shellService = shellService;
    }
    #endregion

    public IShellService ShellService { get { return shellService; } }

    protected virtual DispatcherPriority Priority { get { return DispatcherPriority.Normal; } }

    #region IStartable Members

    void IStartable.Start()
    {
      shellService.QueueStartupAction(Start, Priority);
    }

    #endregion

    protected abstract void Start();
  }
}
