/*
 * Collects file-type filter options by resource key and order, and builds one dialog filter string
 * from them.
 */
using System.Collections.Generic;

namespace ElveDex.Common.Services
{
    public interface IOpenFileDialogProvider
    {
        void RegisterFilterOption(string resourceKey, IEnumerable<string> fileTypes, int order);
        string GetFilter();
    }
}
