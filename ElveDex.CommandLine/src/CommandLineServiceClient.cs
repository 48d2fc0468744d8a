/*
 * Wraps a WCF named-pipe channel to ICommandLineService. The constructor opens the channel with
 * three-second open and close timeouts, Service hands it out, and Dispose closes the channel and
 * then the factory. A failed connection does not throw from the constructor; it shows up later as
 * an exception from Service.
 */
using System;
using System.ServiceModel;

namespace ElveDex.CommandLine
{
    public class CommandLineServiceClient : ICommandLineServiceProvider
    {
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(3);

        private static readonly TimeSpan OpenTimeout = TimeSpan.FromSeconds(3);

        private readonly ChannelFactory<ICommandLineService> channelFactory;

        private readonly ICommandLineService service;

        private bool disposed;

        public CommandLineServiceClient(Uri baseAddress)
        {
            try
            {
                channelFactory = new ChannelFactory<ICommandLineService>(new NetNamedPipeBinding { OpenTimeout = OpenTimeout, CloseTimeout = CloseTimeout });
                service = channelFactory.CreateChannel(new EndpointAddress(baseAddress));
                ((ICommunicationObject)service).Open();
            }
            catch
            {
                // Any failure during construction releases whatever was already created and leaves
                // service null, so Service reports the failed connection instead of the
                // constructor throwing.
                this.SafeClose(this.service as ICommunicationObject);
                this.SafeClose(this.channelFactory);
                this.service = null;
            }
        }

        public void Dispose()
        {
            if (!this.disposed)
            {
                // Set first, so repeated Dispose calls do nothing and Service throws
                // ObjectDisposedException afterwards.
                this.disposed = true;

                this.SafeClose(this.service as ICommunicationObject);
                this.SafeClose(this.channelFactory);
            }
        }

        /// <summary>
        /// Close can throw on a faulted object; Abort then tears it down without waiting, so
        /// cleanup does not pass the Close error on.
        /// </summary>
        private void SafeClose(ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
            {
                return;
            }

            try
            {
                communicationObject.Close();
            }
            catch (Exception)
            {
                communicationObject.Abort();
            }
        }

        public ICommandLineService Service
        {
            get
            {
                if (this.disposed)
                {
                    throw new ObjectDisposedException(nameof(CommandLineServiceClient));
                }

                if (this.service == null)
                {
                    throw new InvalidOperationException("The client was unable to connect to the service.");
                }

                return service;
            }
        }
    }
}
