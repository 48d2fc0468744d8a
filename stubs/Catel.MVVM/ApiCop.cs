// Stand-in for Catel's ApiCop (Catel.ApiCop): the manager that reports API misuse to its
// listeners. Nothing is checked here, so there is never anything to report.
namespace Catel.ApiCop
{
    using System.Collections.Generic;

    public interface IApiCopListener
    {
    }

    public static class ApiCopManager
    {
        private static readonly List<IApiCopListener> Listeners = new List<IApiCopListener>();

        public static void AddListener(IApiCopListener listener)
        {
            Listeners.Add(listener);
        }

        public static void WriteResults()
        {
        }
    }
}

namespace Catel.ApiCop.Listeners
{
    public class ConsoleApiCopListener : IApiCopListener
    {
    }
}
