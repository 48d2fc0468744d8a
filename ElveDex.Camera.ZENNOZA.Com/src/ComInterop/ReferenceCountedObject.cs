using System.Runtime.InteropServices;
using ElveDex.Common.Com.Server;

namespace ElveDex.Camera.ZENNOZA.Com.ComInterop
{
    /// <summary>
    /// Reference counted object is used to keep track when it's safe to terminate server.
    /// </summary>
    [ComVisible(false)]
    public class ReferenceCountedObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReferenceCountedObject()
        {
            // Each live instance holds one server lock so the server stays up while it exists.
            ComServer.Instance.Lock();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ReferenceCountedObject()
        {
            // The lock is given back only at finalization, so after garbage collection.
            ComServer.Instance.Unlock();
        }
    }
}
