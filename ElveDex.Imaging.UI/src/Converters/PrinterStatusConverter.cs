/*
 * Builds a localized, human-readable description of a print queue's state from a PrintQueueStatus
 * flags value. The one static method tests the flags one by one in a fixed order and appends the
 * localized text for each flag that is set. If no tested flag is set, it returns a "ready" text
 * instead. All texts come from the language service, keyed under PrintFileViewModel, in the
 * current UI culture.
 */
using System.Globalization;
using System.Printing;

using Catel.IoC;
using Catel.Services;

using ElveDex.Common.Services;
using ElveDex.Imaging.UI.ViewModels;

namespace ElveDex.Imaging.UI.Converters
{
	/// <summary>
	/// Holds no state and has one static member, so it is used without creating an instance.
	/// </summary>
	public class PrinterStatusConverter
	{
		/// <summary>
		/// Texts are appended in the order of the tests below, with no separator, so any spacing or
		/// punctuation between them must come from the resource strings. For example, Paused |
		/// PaperOut yields the PrinterPaperOut text followed by the PrinterPaused text, because
		/// PaperOut is tested first.
		/// </summary>
		public static string GetPrinterStatus(PrintQueueStatus queueStatus)
		{
			// Starts empty. If it is still empty after all the tests, no tested flag was set, and
			// the check at the end relies on this.
			string result = string.Empty;
			// Resolved from the default service locator on every call, not cached between calls.
			ILanguageService LanguageService = ServiceLocator.Default.ResolveType<ILanguageService>();
			// Each test masks out one flag and compares the result with that flag. A flag matches
			// whenever its bit is set, whatever other bits are set too, so a combined status adds
			// one text per set flag.
			if ((queueStatus & PrintQueueStatus.Busy) == PrintQueueStatus.Busy)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterBusy", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.DoorOpen) == PrintQueueStatus.DoorOpen)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterDoorOpen", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.Error) == PrintQueueStatus.Error)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterError", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.Initializing) == PrintQueueStatus.Initializing)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterInitializing", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.IOActive) == PrintQueueStatus.IOActive)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterIOActive", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.ManualFeed) == PrintQueueStatus.ManualFeed)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterManualFeed", CultureInfo.CurrentUICulture);
			// The NotAvailable flag maps to the PrinterStatusUnavailable key, not to a key that
			// matches the flag's name.
			if ((queueStatus & PrintQueueStatus.NotAvailable) == PrintQueueStatus.NotAvailable)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterStatusUnavailable", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.NoToner) == PrintQueueStatus.NoToner)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterNoToner", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.Offline) == PrintQueueStatus.Offline)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterOffline", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.OutOfMemory) == PrintQueueStatus.OutOfMemory)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterOutOfMemory", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.OutputBinFull) == PrintQueueStatus.OutputBinFull)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterOutputBinFull", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PagePunt) == PrintQueueStatus.PagePunt)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPagePunt", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PaperJam) == PrintQueueStatus.PaperJam)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPaperJam", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PaperOut) == PrintQueueStatus.PaperOut)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPaperOut", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PaperProblem) == PrintQueueStatus.PaperProblem)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPaperProblem", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.Paused) == PrintQueueStatus.Paused)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPaused", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PendingDeletion) == PrintQueueStatus.PendingDeletion)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPendingDeletion", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.PowerSave) == PrintQueueStatus.PowerSave)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPowerSave", CultureInfo.CurrentUICulture);
			// Printing and Processing are separate flags and can both be set, which produces both
			// texts one after the other.
			if ((queueStatus & PrintQueueStatus.Printing) == PrintQueueStatus.Printing)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterPrinting", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.Processing) == PrintQueueStatus.Processing)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterProcessing", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.ServerUnknown) == PrintQueueStatus.ServerUnknown)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterServerUnknown", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.TonerLow) == PrintQueueStatus.TonerLow)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterTonerLow", CultureInfo.CurrentUICulture);
			if ((queueStatus & PrintQueueStatus.UserIntervention) == PrintQueueStatus.UserIntervention)
				result += LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterUserIntervention", CultureInfo.CurrentUICulture);
			// Reached with an empty result when queueStatus is None or has only flags that are not
			// tested above, such as Waiting or WarmingUp. The ready text then replaces the empty
			// string.
			if (result.Equals(string.Empty))
				result = LanguageServiceExtensions.GetString<PrintFileViewModel>(LanguageService, "PrinterReady", CultureInfo.CurrentUICulture);

			// Returns either the combined flag texts or the ready text, never both.
			return result;
		}
	}
}
