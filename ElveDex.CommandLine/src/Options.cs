/*
 * Holds command-line arguments. The Option attributes let the CommandLine parser fill the
 * properties from short or long switches, and DataContract with DataMember lets the same object be
 * serialized over WCF, as ICommandLineService.ApplyOptions requires.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommandLine;
using CommandLine.Text;

namespace ElveDex.CommandLine
{
    [DataContract]
    public class Options
    {
        [DataMember]
        [Option('u', "uiculture", HelpText = "The UI culture name. For example: en-US")]
        public string UICulture { get; set; }

        [DataMember]
        [Option('c', "culture", HelpText = "The culture name used for formatting and string comparison. For example: en-US")]
        public string Culture { get; set; }

        [DataMember]
        [Option('i', "instance", HelpText = "Instance name. Can be used to run a separate application instance.")]
        public string Instance { get; set; }

        /// <summary>
        /// A sequence option, so one switch can be followed by several file paths.
        /// </summary>
        [DataMember]
        [Option('o', "open", HelpText = "Files to open")]
        public IEnumerable<string> OpenFiles { get; set; }

        /// <summary>
        /// Has only a long name, so it is set with --resetlayout.
        /// </summary>
        [DataMember]
        [Option("resetlayout", HelpText = "Resets the application layout.")]
        public bool ResetLayout { get; set; }

        [DataMember]
        [Option('r', "resetsettings", HelpText = "Resets all settings to the default values.")]
        public bool ResetSettings { get; set; }
    }
}
