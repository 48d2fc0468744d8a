/*
 * Gathers live diagnostics for the current process and exposes them as bindable properties: thread
 * counts, thread-pool limits, CPU times, memory sizes, loaded modules and a log viewer. A
 * one-second DispatcherTimer drives updates. It is started in InitializeAsync and stopped in
 * OnClosedAsync. Each tick refreshes the shared Process snapshot and the thread-pool fields, then
 * raises one change notification for every property. Two commands act on demand: one rebuilds the
 * module list, which the timer never touches, and one forces a full garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using Catel.IoC;
using Catel.MVVM;
using Orc.Controls.ViewModels;

namespace ElveDex.ViewModels
{
    public class DiagnosticsWindowViewModel : ViewModelBase 
    {
        private Command refreshModuleListCommand;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
        /// OnRefresh and its property notifications run on that thread.
        /// </summary>
        private readonly DispatcherTimer refreshTimer;
        private readonly Process process;
        
        /// <summary>
        /// These six fields are written only by UpdateThreadPoolStatus, so they read zero until the
        /// first tick, about one second after initialization.
        /// </summary>
        private int threadPoolAvailableWorkerThreads;
        private int threadPoolMinWorkerThreads;
        private int threadPoolMaxWorkerThreads;
        private int threadPoolAvailableCompletionPortThreads;
        private int threadPoolMinCompletionPortThreads;
        private int threadPoolMaxCompletionPortThreads;
        private Command collectCommand;
        /// <summary>
        /// Captured once in the constructor and replaced only by RefreshModuleList; the read-only
        /// wrapper keeps bindings from altering it.
        /// </summary>
        private IList<ProcessModule> modules;
        private readonly LogViewerViewModel traceOutput;

        public DiagnosticsWindowViewModel()
        {
            refreshTimer = new DispatcherTimer(){ Interval = TimeSpan.FromSeconds(1)};
            refreshTimer.Tick += OnRefresh;
            // This Process instance caches its figures. The getters below read whatever snapshot
            // that instance holds, and each timer tick refreshes it.
            process = Process.GetCurrentProcess();
            modules = process.Modules.Cast<ProcessModule>().ToList().AsReadOnly();
            traceOutput = TypeFactory.Default.CreateInstance<LogViewerViewModel>();
            // Set to false so entries from Catel's own logging appear in the trace view as well.
            traceOutput.IgnoreCatelLogging = false;
        }

        public Command RefreshModuleListCommand
        {
            get
            {
                // Created lazily on first access and then reused, so every binding gets the same
                // instance.
                return refreshModuleListCommand ?? (refreshModuleListCommand = new Command(RefreshModuleList,null, null));
            }
        }

        public Command CollectCommand
        {
            get
            {
                return collectCommand ?? (collectCommand = new Command(Collect, null, null));
            }
        }

        public LogViewerViewModel TraceOutput
        {
            get
            {
                return traceOutput;
            }
        }

        public int TotalThreads
        {
            get
            {
                return process.Threads.Count;
            }
        }

        public int WaitingThreads
        {
            get
            {
                // Counts only threads in the Wait state within the cached snapshot; for example,
                // 20 threads with 14 waiting gives 14.
                return process.Threads.Cast<ProcessThread>().Count(x => x.ThreadState == System.Diagnostics.ThreadState.Wait);
            }
        }

        public int ThreadPoolAvailableWorkerThreads
        {
            get
            {
                return threadPoolAvailableWorkerThreads;
            }
        }

        public int ThreadPoolMinWorkerThreads
        {
            get
            {
                return threadPoolMinWorkerThreads;
            }
        }

        public int ThreadPoolMaxWorkerThreads
        {
            get
            {
                return threadPoolMaxWorkerThreads;
            }
        }

        public int ThreadPoolAvailableCompletionPortThreads
        {
            get
            {
                return threadPoolAvailableCompletionPortThreads;
            }
        }

        public int ThreadPoolMinCompletionPortThreads
        {
            get
            {
                return threadPoolMinCompletionPortThreads;
            }
        }

        public int ThreadPoolMaxCompletionPortThreads
        {
            get
            {
                return threadPoolMaxCompletionPortThreads;
            }
        }

        public bool Is64Bit
        {
            get
            {
                // Fixed for the life of the process and not taken from the snapshot.
                return Environment.Is64BitProcess;
            }
        }

        public TimeSpan UserCpuTime
        {
            get
            {
                return process.UserProcessorTime;
            }
        }

        public TimeSpan KernelCpuTime
        {
            get
            {
                return process.PrivilegedProcessorTime;
            }
        }

        public TimeSpan TotalCpuTime
        {
            get
            {
                return process.TotalProcessorTime;
            }
        }

        public TimeSpan RunningTime
        {
            get
            {
                // Computed afresh at each read, so it follows the clock even though the other
                // figures change only at ticks.
                return DateTime.Now - process.StartTime;
            }
        }

        public int HandleCount
        {
            get
            {
                return process.HandleCount;
            }
        }

        public long PrivateBytes
        {
            get
            {
                return process.PrivateMemorySize64;
            }
        }

        public long ManagedMemory
        {
            get
            {
                // Passing false returns the current estimate without first forcing a collection.
                return GC.GetTotalMemory(false);
            }
        }

        public long WorkingSet
        {
            get
            {
                return process.WorkingSet64;
            }
        }

        public long PeakWorkingSet
        {
            get
            {
                return process.PeakWorkingSet64;
            }
        }

        public long VirtualMemory
        {
            get
            {
                return process.VirtualMemorySize64;
            }
        }

        public long PeakVirtualMemory
        {
            get
            {
                return process.PeakVirtualMemorySize64;
            }
        }

        public long PagedMemory
        {
            get
            {
                return process.PagedMemorySize64;
            }
        }

        public long PeakPagedMemory
        {
            get
            {
                return process.PeakPagedMemorySize64;
            }
        }

        public long PagedSystemMemory
        {
            get
            {
                return process.PagedSystemMemorySize64;
            }
        }

        public long NonPagedSystemMemory
        {
            get
            {
                return process.NonpagedSystemMemorySize64;
            }
        }

        public System.Collections.IEnumerable Modules
        {
            get
            {
                // A replaced list reaches bindings only on the next tick's catch-all notification,
                // because RefreshModuleList raises none of its own.
                return modules;
            }
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();            
            // Refreshing starts only after base initialization has finished.
            refreshTimer.Start();
        }

        protected override Task OnClosedAsync(bool? result)
        {
            // Stopping the timer ends the refreshes and notifications once the window has closed.
            refreshTimer.Stop();
            return base.OnClosedAsync(result);
        }

        private void RefreshModuleList()
        {
            modules = process.Modules.Cast<ProcessModule>().ToList().AsReadOnly();
        }

        private void Collect()
        {
            // The second collection reclaims objects whose finalizers ran during
            // WaitForPendingFinalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void OnRefresh(object sender, EventArgs e)
        {            
            // Refresh drops the cached process information, so the getters read new values after
            // it.
            process.Refresh();
            UpdateThreadPoolStatus();
            // An empty property name tells bindings that all properties changed, so every getter
            // is read again.
            RaisePropertyChanged(string.Empty);
        }

        private void UpdateThreadPoolStatus()
        {
            // The out parameters write straight into the backing fields read by the getters.
            ThreadPool.GetMinThreads(out threadPoolMinWorkerThreads, out threadPoolMinCompletionPortThreads);
            ThreadPool.GetMaxThreads(out threadPoolMaxWorkerThreads, out threadPoolMaxCompletionPortThreads);
            ThreadPool.GetAvailableThreads(out threadPoolAvailableWorkerThreads, out threadPoolAvailableCompletionPortThreads);
        }
    }
}
