/*
 * Builds the named-pipe address that one application instance listens on, chosen by instance name.
 */
using System;

namespace ElveDex.CommandLine
{
    public static class CommandLineServiceAddress
    {
        public static readonly Uri ServiceBaseUri = new Uri("net.pipe://localhost/ElveDex/");

        public const string DefaultInstance = "default";

        public static Uri GetServiceBaseUriForIntance(string instance = null)
        {
            instance = string.IsNullOrWhiteSpace(instance) ? DefaultInstance : instance;
            return new Uri(ServiceBaseUri, instance);
        }
    }
}
