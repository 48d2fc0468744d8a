namespace ElveDex.Imaging.UI.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using ElveDex.Common.Services;
    using ElveDex.Common.Services.Undo;
    using ElveDex.Common.ViewModels;
    using ElveDex.Imaging.Models;

    /// <summary>
    /// Pane that lists the measurements of the active image; the measurements and the undo manager
    /// are set from outside whenever the active image changes.
    /// </summary>
    public class MeasurementResultsViewModel : DockableViewModelBase
    {
        public const string ModelId = "1CB767B7-19D7-40D7-B9ED-121928A14262";

        public static readonly PropertyData MeasurementsProperty = RegisterProperty("Measurements", typeof(ObservableCollection<GraphicPrimitiveModelBase>));

        private bool isApplyingChange;

        public MeasurementResultsViewModel(ILanguageService languageService)
            : base(languageService)
        {
            ContentId = ModelId;
            ChangeNameCommand = new Command<Tuple<GraphicPrimitiveModelBase, string, string>>(OnChangeNameCommandExecute);
            ChangeVisibilityCommand = new Command<GraphicPrimitiveModelBase>(OnChangeVisibilityCommandExecute);
        }

        public ObservableCollection<GraphicPrimitiveModelBase> Measurements
        {
            get { return GetValue<ObservableCollection<GraphicPrimitiveModelBase>>(MeasurementsProperty); }
            set { SetValue(MeasurementsProperty, value); }
        }

        public IUndoManager UndoManager { get; set; }

        /// <summary>
        /// Called by the name box with the measurement, its new name and its old name.
        /// </summary>
        public Command<Tuple<GraphicPrimitiveModelBase, string, string>> ChangeNameCommand { get; private set; }

        /// <summary>
        /// Called by the visibility box with the measurement, once its new state is set.
        /// </summary>
        public Command<GraphicPrimitiveModelBase> ChangeVisibilityCommand { get; private set; }

        private void OnChangeNameCommandExecute(Tuple<GraphicPrimitiveModelBase, string, string> change)
        {
            var model = (MeasurementModelBase)change.Item1;
            RecordChange("ChangeNameAction", () => model.UserId = change.Item2, () => model.UserId = change.Item3);
        }

        private void OnChangeVisibilityCommandExecute(GraphicPrimitiveModelBase model)
        {
            var visible = model.Visible;
            RecordChange("ChangeVisibilityAction", () => model.Visible = visible, () => model.Visible = !visible);
        }

        /// <summary>
        /// The grid has already written the edit into the model, so the step records it for undo,
        /// which sets the old value back, and redo. A name that undo or redo sets comes back from
        /// the focused name box and is not recorded again.
        /// </summary>
        private void RecordChange(string actionKey, Action apply, Action revert)
        {
            if (isApplyingChange)
            {
                return;
            }

            UndoManager.ExecuteAsync(LanguageService.GetString<MeasurementResultsViewModel>(actionKey),
                ctx =>
                {
                    ApplyChange(apply);
                    return ctx;
                },
                ctx => ApplyChange(revert));
        }

        private void ApplyChange(Action change)
        {
            isApplyingChange = true;
            try
            {
                change();
            }
            finally
            {
                isApplyingChange = false;
            }
        }
    }
}
