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

    public interface ISaveFileService : IFileSupport
    {
        string FileName { get; set; }

        bool AddExtension { get; set; }

        bool CheckPathExists { get; set; }

        bool ValidateNames { get; set; }

        /// <summary>
        /// Shows the dialog; false when the user cancels it.
        /// </summary>
        bool DetermineFile();
    }

    public class SaveFileService : ISaveFileService
    {
        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; set; }

        public bool AddExtension { get; set; }

        public bool CheckPathExists { get; set; }

        public bool ValidateNames { get; set; }

        public bool DetermineFile()
        {
            var dialog = new SaveFileDialog
            {
                Filter = this.Filter, InitialDirectory = this.InitialDirectory, FileName = this.FileName,
                AddExtension = this.AddExtension, CheckPathExists = this.CheckPathExists, ValidateNames = this.ValidateNames
            };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            this.FileName = dialog.FileName;
            return true;
        }
    }

    public interface IMessageService
    {
        Task<MessageResult> ShowAsync(string message, string caption, MessageButton button, MessageImage icon);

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

        public Task<MessageResult> ShowAsync(string message, string caption, MessageButton button, MessageImage icon)
        {
            var result = MessageBoxResult.None;
            // In this stub only YesNo shows two buttons and only Question shows an icon; every
            // other button choice shows a single OK, and every other image shows none. Any result
            // other than Yes or No comes back as OK, Cancel included. Catel maps each
            // MessageButton and MessageImage value to its message box counterpart and returns the
            // button actually pressed.
            this.dispatcherService.Invoke(() => result = MessageBox.Show(message, caption,
                button == MessageButton.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK,
                icon == MessageImage.Question ? MessageBoxImage.Question : MessageBoxImage.None), true);
            return Task.FromResult(result == MessageBoxResult.Yes ? MessageResult.Yes : result == MessageBoxResult.No ? MessageResult.No : MessageResult.OK);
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
