using System.Threading;

namespace ElveDex.Common.Com.Server
{
    /// <summary>
    /// Counts the locks held on the out-of-process COM server (one per live COM object, given
    /// back when a client goes away); the server runs until the count falls back to zero.
    /// </summary>
    public class ComServer
    {
        public static readonly ComServer Instance = new ComServer();

        private readonly ManualResetEvent released = new ManualResetEvent(false);
        private int lockCount;

        public void Lock()
        {
            Interlocked.Increment(ref lockCount);
        }

        public void Unlock()
        {
            if (Interlocked.Decrement(ref lockCount) == 0)
            {
                released.Set();
            }
        }

        public void WaitUntilReleased()
        {
            released.WaitOne();
        }
    }
}
