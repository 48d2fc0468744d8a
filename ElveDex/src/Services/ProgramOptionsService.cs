/*
 * Copies the parsed command-line options once, when the object is built, into get-only properties
 * that the rest of the program reads. Later changes to the options object's properties are not
 * seen here.
 */
using System.Collections.Generic;
using System.Linq;
using ElveDex.CommandLine;
using ElveDex.Common.Services;

namespace ElveDex.Services
{
    /// <summary>
    /// The options this process was started with, as parsed from its command line.
    /// </summary>
    public class ProgramOptionsService : IProgramOptionsService
    {
        public ProgramOptionsService(Options options)
        {
            // When no files are given, the result is an empty list rather than null, so callers
            // can enumerate it without a check.
            this.OpenFiles = (options.OpenFiles ?? Enumerable.Empty<string>()).ToList();
            this.Culture = options.Culture;
            this.UICulture = options.UICulture;
            this.ResetLayout = options.ResetLayout;
            this.ResetSettings = options.ResetSettings;
        }

        public IList<string> OpenFiles { get; }

        public string Culture { get; }

        public string UICulture { get; }

        public bool ResetLayout { get; }

        public bool ResetSettings { get; }
    }
}
