/*
 * Decides whether this process is the first instance by trying, for up to ten rounds, to host the
 * command-line service at the base URI and, if that fails, to connect as a client to an existing
 * host. A hosting success sets IsFirstInstance; either success sets IsInitialized and stops the
 * loop. Service exposes the chosen provider's service, and Dispose releases that provider.
 */
using System;

namespace ElveDex.CommandLine
{
    public class CommandLineServiceContext : IDisposable
    {
        private readonly ICommandLineServiceProvider serviceProvider;

        public CommandLineServiceContext(Uri serviceBaseUri)
        {
            // Each round tries hosting before connecting, so an instance whose host fails to open
            // may still become a client, and may itself become the host in a later round.
            for (int i = 0; i < 10; ++i)
            {
                serviceProvider = TryStartServer(serviceBaseUri);
                if (serviceProvider != null)
                {
                    IsFirstInstance = true;
                    IsInitialized = true;
                    break;
                }

                serviceProvider = TryConnectToServer(serviceBaseUri);
                if (serviceProvider != null)
                {
                    IsInitialized = true;
                    break;
                }
            }
        }

        public bool IsFirstInstance { get; private set; }

        /// <summary>
        /// False after all rounds fail; Service then has no provider behind it.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public ICommandLineService Service => serviceProvider.Service;

        public void Dispose()
        {
            serviceProvider?.Dispose();
        }

        private ICommandLineServiceProvider TryStartServer(Uri serviceBaseUri)
        {
            try
            {
                // The host opens in its constructor, so any exception here means hosting failed
                // and null tells the loop to try connecting instead.
                return new CommandLineServiceHost(serviceBaseUri);
            }
            catch
            {
                return null;
            }
        }

        private ICommandLineServiceProvider TryConnectToServer(Uri serviceBaseUri)
        {
            try
            {
                var client = new CommandLineServiceClient(serviceBaseUri);
                // Service throws when the client could not connect, so the next round tries again.
                return client.Service != null ? client : null;
            }
            catch
            {
                return null;
            }
        }
    }
}
