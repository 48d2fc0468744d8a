/*
 * Wraps one IGraphicParametersEditorViewModel with a fixed title and three Catel commands for a
 * dialog. OK and Cancel close this view model, passing true or false as the result. Reset forwards
 * to the wrapped editor, which clears its own values. The commands live in registered properties,
 * and each is set once in the constructor.
 */
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class GraphicParametersEditorViewModel : ViewModelBase
    {
        #region Fields

        private readonly string title;

        public static readonly PropertyData OkCommandProperty =
            RegisterProperty("OkCommand", typeof(ICatelCommand));
        public static readonly PropertyData CancelCommandProperty =
            RegisterProperty("CancelCommand", typeof(ICatelCommand));
        public static readonly PropertyData ResetCommandProperty =
            RegisterProperty("ResetCommand", typeof(ICatelCommand));

        #endregion
        #region Constructors

        /// <summary>
        /// Editor and title are stored without checks. A null editor makes ResetCommandExecute
        /// throw NullReferenceException.
        /// </summary>
        public GraphicParametersEditorViewModel(IGraphicParametersEditorViewModel editor, string title)
        {
            Editor = editor;
            this.title = title;

            OkCommand = new Command(OkCommandExecute);
            CancelCommand = new Command(CancelCommandExecute);
            ResetCommand = new Command(ResetCommandExecute);
        }

        #endregion

        #region Properties

        public override string Title
        {
            // The title is fixed at construction, and the override has no setter.
            get { return this.title; }
        }

        public IGraphicParametersEditorViewModel Editor { get; private set; }
        public ICatelCommand OkCommand
        {
            get { return this.GetValue<ICatelCommand>(OkCommandProperty); }
            set { this.SetValue(OkCommandProperty, value); }
        }
        public ICatelCommand CancelCommand
        {
            get { return this.GetValue<ICatelCommand>(CancelCommandProperty); }
            set { this.SetValue(CancelCommandProperty, value); }
        }
        public ICatelCommand ResetCommand
        {
            get { return this.GetValue<ICatelCommand>(ResetCommandProperty); }
            set { this.SetValue(ResetCommandProperty, value); }
        }

        #endregion

        #region Commands Behavior

        private async void CancelCommandExecute()
        {
            // Closing with false reports a cancelled result to whatever shows this view model.
            // OkCommandExecute passes true instead.
            await CloseViewModelAsync(false);
        }

        private async void OkCommandExecute()
        {
            await CloseViewModelAsync(true);
        }

        private void ResetCommandExecute()
        {
            this.Editor.ResetCurrentParameters();
        }

        #endregion
    }
}
