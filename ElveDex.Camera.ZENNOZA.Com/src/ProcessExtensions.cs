/*
 * Lets code await a Process directly and receive its exit code, by completing a task from the
 * Exited event.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Runtime.CompilerServices;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    static class ProcessExtensions
    {
        internal static TaskAwaiter<int> GetAwaiter(this Process process)
        {
            var tcs = new TaskCompletionSource<int>();
            process.Exited += (s, e) => tcs.TrySetResult(process.ExitCode);
            // Covers a process that ended before the handler was attached; TrySetResult makes any
            // second completion harmless.
            if (process.HasExited) tcs.TrySetResult(process.ExitCode);

            return tcs.Task.GetAwaiter();
        }
    }
}
