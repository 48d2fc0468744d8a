/*
 * Disposable holder of an ICommandLineService connection, as implemented by
 * CommandLineServiceClient.
 */
using System;

namespace ElveDex.CommandLine
{
    public interface ICommandLineServiceProvider : IDisposable
    {
        ICommandLineService Service { get; }
    }
}
