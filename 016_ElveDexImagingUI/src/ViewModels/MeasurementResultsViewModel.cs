namespace ElveDex.Imaging.UI.ViewModels
{
    using System.Collections.ObjectModel;
    using Catel.Data;
    using Catel.Services;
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

        public MeasurementResultsViewModel(ILanguageService languageService)
            : base(languageService)
        {
            ContentId = ModelId;
        }

        public ObservableCollection<GraphicPrimitiveModelBase> Measurements
        {
            get { return GetValue<ObservableCollection<GraphicPrimitiveModelBase>>(MeasurementsProperty); }
            set { SetValue(MeasurementsProperty, value); }
        }

        public IUndoManager UndoManager { get; set; }
    }
}
