using System;
using Catel.Logging;
using ElveDex.ViewModels;
using Xunit;

namespace ElveDex.Tests.Program
{
    public class ShellServicesTests
    {
        [Fact]
        public void What_the_program_logs_is_listed_in_the_diagnostics_window()
        {
            var diagnostics = new DiagnosticsWindowViewModel();
            var message = "Diagnostics " + Guid.NewGuid();

            LogManager.GetCurrentClassLogger().Warning(message);

            Assert.Contains(diagnostics.TraceOutput.LogEntries, x => x.EndsWith("[WARNING] ElveDex.Tests.Program.ShellServicesTests: " + message));
        }
    }
}
