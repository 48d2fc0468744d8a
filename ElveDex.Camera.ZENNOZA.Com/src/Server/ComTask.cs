/*
 * Adapts a Task to ITask for COM clients: IsCompleted polls it, OnCompleted runs the client's
 * IAction as a continuation, and GetResult blocks until the task ends and rethrows its exception.
 */
using System.Threading.Tasks;
using ElveDex.Common.Com.Interfaces;

namespace ElveDex.Common.Com.Server
{
    /// <summary>
    /// Hands a Task to COM clients as ITask.
    /// </summary>
    public class ComTask : ITask
    {
        private readonly Task task;

        public ComTask(Task task)
        {
            this.task = task;
        }

        public bool IsCompleted => task.IsCompleted;

        public void OnCompleted(IAction action)
        {
            task.ContinueWith(x => action.Execute());
        }

        public void GetResult()
        {
            task.GetAwaiter().GetResult();
        }
    }
}
