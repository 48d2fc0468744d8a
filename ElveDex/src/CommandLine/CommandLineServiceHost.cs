/*
 * Hosts a single CommandLineService object in a WCF ServiceHost at the given base URI, with
 * three-second open and close timeouts. The constructor opens the host; if any step throws, it
 * aborts the host and rethrows, so TryStartServer in CommandLineServiceContext sees the failure.
 * Service throws once the object is disposed, and Dispose closes the host gracefully only once,
 * falling back to Abort.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace ElveDex.CommandLine
{
    public class CommandLineServiceHost : ICommandLineServiceProvider, IDisposable
    {
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(3);

        private static readonly TimeSpan OpenTimeout = TimeSpan.FromSeconds(3);

        private bool disposed;

        private readonly ServiceHost host;

        private readonly ICommandLineService service;

        public CommandLineServiceHost(Uri baseUri)
        {
            try
            {
                service = new CommandLineService();
                // Passing an existing object to ServiceHost requires a single-instance service,
                // which CommandLineService declares in its ServiceBehavior.
                host = new ServiceHost(service, new[] { baseUri })
                {
                    OpenTimeout = OpenTimeout,
                    CloseTimeout = CloseTimeout
                };
                host.Open();
            }
            catch
            {
                host.Abort();
                host = null;
                service = null;
                throw;
            }
        }

        public ICommandLineService Service
        {
            get
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(nameof(CommandLineServiceHost));
                }

                if (service == null)
                {
                    throw new InvalidOperationException("CommandLineService cannot be started.");
                }

                return service;
            }
        }

        /// <summary>
        /// Calls the service object directly, outside any WCF operation, so its caller identity
        /// check is skipped.
        /// </summary>
        public void ApplyOptions(Options options)
        {
            service.ApplyOptions(options);
        }

        /// <summary>
        /// Repeated calls do nothing; Close waits up to CloseTimeout, and if it throws, Abort tears
        /// the host down immediately.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            try
            {
                host.Close();
            }
            catch
            {
                host.Abort();
            }
        }
    }
}
