/*
 * WCF contract for passing parsed command-line options to the service.
 */
using System.ServiceModel;

namespace ElveDex.CommandLine
{
    [ServiceContract]
    public interface ICommandLineService
    {
        [OperationContract]
        void ApplyOptions(Options options);
    }
}
