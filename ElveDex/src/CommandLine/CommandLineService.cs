/*
 * Serves command-line options over WCF as a single service object that handles one call at a time.
 * ApplyOptions rejects calls that arrive in a WCF operation from a different Windows user, then
 * queues the real work on the shell's startup queue so it runs once the window is ready. The
 * queued work opens each requested file as a document, collects the files that failed and shows
 * them in a single error message queued at idle priority, then brings the main window to the
 * front.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;
using Catel.IoC;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Shell;
using ElveDex.ViewModels;

namespace ElveDex.CommandLine
{
    [ServiceBehavior(
        ConcurrencyMode = ConcurrencyMode.Single,
        InstanceContextMode = InstanceContextMode.Single)]
    internal class CommandLineService : ICommandLineService
    {
        /// <summary>
        /// When there is no WCF operation context, as with a direct in-process call, the user check
        /// is skipped.
        /// </summary>
        [OperationBehavior(Impersonation = ImpersonationOption.NotAllowed)]
        public void ApplyOptions(Options options)
        {
            var context = OperationContext.Current;
            if (context != null)
            {
                var incomingUser = context.ServiceSecurityContext.WindowsIdentity;
                var currentUser = WindowsIdentity.GetCurrent();
                // The comparison uses the callers' security identifiers, so a call from any other
                // account throws SecurityException before anything is queued.
                if (currentUser?.User == null || !currentUser.User.Equals(incomingUser.User))
                {
                    throw new SecurityException();
                }
            }

            // ApplyOptions could activate hidden window
            // we should delay call to wait when this window is ready.
            var shellService = ServiceLocator.Default.ResolveType<IShellService>();
            shellService.QueueStartupAction(() => ApplyOptions(options, shellService), DispatcherPriority.Normal);
        }

        private void ApplyOptions(Options options, IShellService shellService)
        {
            // Commands
            if (options.OpenFiles != null && options.OpenFiles.Any())
            {
                var cantOpenFileList = new List<string>();
                foreach (string file in options.OpenFiles)
                {
                    // Turns a local path into a file URI with no host for ShowDocument.
                    var uri = new UriBuilder(Uri.UriSchemeFile, null) { Path = file };
                    // A null result from ShowDocument counts as a file that could not be opened.
                    if (shellService.ShowDocument(uri.Uri, true) == null)
                    {
                        cantOpenFileList.Add(file);
                    }
                }

                // Show message
                if (cantOpenFileList.Count > 0)
                {
                    // Queued at SystemIdle, below the Normal priority of this work, so the error
                    // appears after the opening work has finished.
                    shellService.QueueStartupAction(() => ShowCantOpenFilesMessage(cantOpenFileList), DispatcherPriority.SystemIdle);
                }

                // Always show window
                if (Application.Current?.MainWindow != null)
                {
                    // Only reached when OpenFiles has entries; with no files the window is not
                    // brought forward.
                    ShowWindow(Application.Current.MainWindow);
                }
            }
        }

        private async void ShowCantOpenFilesMessage(List<string> cantOpenFileList)
        {
            var languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
            var messageService = ServiceLocator.Default.ResolveType<IMessageService>();
            var cantOpenNoteTemplate = languageService.GetString<OpenFileViewModel>("FileFormatNotSupportedExceptionMessage");
            // Aggregate without a seed is safe here because the method is only queued when the
            // list is non-empty; ["a.x", "b.y"] gives "a.x\nb.y\n".
            var cantOpenNotes = cantOpenFileList.Select(x => $"{x}\n").Aggregate((acc, item) => $"{acc}{item}");
            var cantOpenNote = $"{cantOpenNoteTemplate}:\n{cantOpenNotes}";
            await messageService.ShowErrorAsync(cantOpenNote, "");
        }

        private void ShowWindow(Window window)
        {
            if (!window.IsVisible)
            {
                window.Show();
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Activate();
            // Setting Topmost and then clearing it lifts the window above other applications'
            // windows without leaving it pinned on top.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }
    }
}
