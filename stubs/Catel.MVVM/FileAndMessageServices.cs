// Stand-in for Catel's open-file and message services (Catel.Services): the WPF open-file dialog
// and the message box.
namespace Catel.Services
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Microsoft.Win32;

    public interface IFileSupport
    {
        string Filter { get; set; }

        string InitialDirectory { get; set; }
    }

    public interface IOpenFileService : IFileSupport
    {
        bool IsMultiSelect { get; set; }

        string[] FileNames { get; }

        /// <summary>
        /// Shows the dialog; false when the user cancels it.
        /// </summary>
        bool DetermineFile();
    }

    public class OpenFileService : IOpenFileService
    {
        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public bool IsMultiSelect { get; set; }

        public string[] FileNames { get; private set; } = new string[0];

        public bool DetermineFile()
        {
            var dialog = new OpenFileDialog { Filter = this.Filter, InitialDirectory = this.InitialDirectory, Multiselect = this.IsMultiSelect };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            this.FileNames = dialog.FileNames;
            return true;
        }
    }

    public interface IMessageService
    {
        Task<MessageResult> ShowErrorAsync(string message, string caption = "");

        Task<MessageResult> ShowWarningAsync(string message, string caption = "");
    }

    /// <summary>
    /// Shows each message in a message box on the application's dispatcher.
    /// </summary>
    public class MessageService : IMessageService
    {
        private readonly IDispatcherService dispatcherService;

        public MessageService(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        public Task<MessageResult> ShowErrorAsync(string message, string caption = "")
        {
            this.dispatcherService.Invoke(() => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error), true);
            return Task.FromResult(MessageResult.OK);
        }

        public Task<MessageResult> ShowWarningAsync(string message, string caption = "")
        {
            this.dispatcherService.Invoke(() => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning), true);
            return Task.FromResult(MessageResult.OK);
        }
    }

    public static class MessageServiceExtensions
    {
        public static Task<MessageResult> ShowErrorAsync(this IMessageService messageService, Exception exception)
        {
            return messageService.ShowErrorAsync(exception.Message);
        }
    }
}
