/*
 * Backs a yes/no/cancel dialog that shows a list of strings and records which answer the user
 * picked. Every value is a Catel registered property, so bindings in the view get change
 * notifications. Each command sets MessageResult before closing, so a caller reading it after the
 * dialog closes sees the chosen answer.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;

namespace ElveDex.Imaging.UI.ViewModels
{
    public class MultySaveViewModel : ViewModelBase
    {
        public static readonly PropertyData YesCommandProperty = RegisterProperty("YesCommand", typeof(ICommand));
        public static readonly PropertyData NoCommandProperty = RegisterProperty("NoCommand", typeof(ICommand));
        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICommand));

        /// <summary>
        /// Holds the strings the view lists; it is registered without a default, so it stays null
        /// until the caller assigns it.
        /// </summary>
        public static readonly PropertyData ItemsProperty = RegisterProperty("Items", typeof(IEnumerable<string>));
        
        public static readonly PropertyData MessageResultProperty = RegisterProperty("MessageResult", typeof(MessageResult));

        public ICommand YesCommand
        {
            get { return GetValue<ICommand>(YesCommandProperty); }
            set { SetValue(YesCommandProperty, value); }
        }

        public ICommand NoCommand
        {
            get { return GetValue<ICommand>(NoCommandProperty); }
            set { SetValue(NoCommandProperty, value); }
        }

        public ICommand CancelCommand
        {
            get { return GetValue<ICommand>(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public IEnumerable<string> Items
        {
            get { return GetValue<IEnumerable<string>>(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public MessageResult MessageResult
        {
            get { return GetValue<MessageResult>(MessageResultProperty); }
            set { SetValue(MessageResultProperty, value); }
        }
        
        /// <summary>
        /// The three commands are created once here and bound by the view, with no can-execute
        /// condition.
        /// </summary>
        public MultySaveViewModel()
        {
            YesCommand = new Command(YesCommandExecute);
            NoCommand = new Command(NoCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
        }

        private async void YesCommandExecute()
        {
            MessageResult = MessageResult.Yes;
            // The close argument becomes the dialog result: true here, false for No, null for
            // Cancel.
            await CloseViewModelAsync(true);
        }

        private async void NoCommandExecute()
        {
            MessageResult = MessageResult.No;
            await CloseViewModelAsync(false);
        }

        private async void CancelCommandExecute()
        {
            MessageResult = MessageResult.Cancel;
            // Passing null rather than false lets the dialog result tell Cancel apart from No.
            await CloseViewModelAsync(null);
        }
    }
}
