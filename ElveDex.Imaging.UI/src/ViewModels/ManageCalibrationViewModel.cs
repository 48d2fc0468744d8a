/*
 * Lets the user edit a stored list of length calibrations, pick a default one and apply one to the
 * active image editor. The constructor loads the "Calibrations" and "DefaultCalibration" settings
 * into CalibrationWrapper items, each holding the result of cloning a stored model. It also tracks
 * the shell's active document so Apply is enabled only while an image editor is active. Delete and
 * SetAsDefault are enabled by the current SelectedCalibration. Save writes the edited list and the
 * default id back to settings and closes the view model; Cancel closes it without saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Catel.Collections;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.Models;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.ViewModels;

namespace ElveDex.Imaging.UI.ViewModels
{
    public class ManageCalibrationViewModel : ViewModelBase
    {
        private readonly IShellService shellService;
        private readonly ISettingsService settingsService;
        /// <summary>
        /// Null whenever the active document is not an ImageEditorViewModel; ApplyCanExecute reads
        /// this field.
        /// </summary>
        private ImageEditorViewModel activeImageEditor;
        private CalibrationWrapper selectedCalibration;

        public static readonly PropertyData ApplyCommandProperty = RegisterProperty("ApplyCommand", typeof(ICatelCommand));
        public static readonly PropertyData DeleteCommandProperty = RegisterProperty("DeleteCommand", typeof(Command<IList>));
        public static readonly PropertyData SetAsDefaultCommandProperty = RegisterProperty("SetAsDefaultCommand", typeof(Command<IList>));
        public static readonly PropertyData SaveCommandProperty = RegisterProperty("SaveCommand", typeof(ICommand));
        public static readonly PropertyData CancelCommandProperty = RegisterProperty("CancelCommand", typeof(ICommand));
        public static readonly PropertyData CalibrationsProperty =
            RegisterProperty("Calibrations", typeof(ObservableCollection<CalibrationWrapper>));

        public ICatelCommand ApplyCommand
        {
            get { return GetValue<ICatelCommand>(ApplyCommandProperty); }
            set { SetValue(ApplyCommandProperty, value); }
        }

        public Command<IList> DeleteCommand
        {
            get { return GetValue<Command<IList>>(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public Command<IList> SetAsDefaultCommand
        {
            get { return GetValue<Command<IList>>(SetAsDefaultCommandProperty); }
            set { SetValue(SetAsDefaultCommandProperty, value); }
        }

        public ICommand SaveCommand
        {
            get { return GetValue<ICommand>(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public ICommand CancelCommand
        {
            get { return GetValue<ICommand>(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public ObservableCollection<CalibrationWrapper> Calibrations
        {
            get { return GetValue<ObservableCollection<CalibrationWrapper>>(CalibrationsProperty); }
            private set { SetValue(CalibrationsProperty, value); }
        }

        public CalibrationWrapper SelectedCalibration
        {
            get { return selectedCalibration; }
            // The Delete and SetAsDefault can-execute checks read this property rather than their
            // command parameter, so both commands must be re-evaluated on every selection change.
            set
            {
                selectedCalibration = value;
                DeleteCommand.RaiseCanExecuteChanged();
                SetAsDefaultCommand.RaiseCanExecuteChanged();
            }
        }

        public Array Units
        {
            // A new array of every LengthUnit value is built on each read, for binding as unit
            // choices.
            get { return Enum.GetValues(typeof(LengthUnit)); }
        }

        public ManageCalibrationViewModel(IShellService shellService, ISettingsService settingsService)
        {
            this.shellService = shellService;
            this.settingsService = settingsService;
            ApplyCommand = new Command<IList>(ApplyExecute, ApplyCanExecute);
            DeleteCommand = new Command<IList>(DeleteExecute, DeleteCanExecute);
            SetAsDefaultCommand = new Command<IList>(SetAsDefaultExecute, SetAsDefaultCanExecute);
            SaveCommand = new Command(SaveExecute);
            CancelCommand = new Command(CancelExecute);
            // Commands are created first because ApplyActiveDocument raises CanExecuteChanged on
            // ApplyCommand. The current document is applied directly as well as through the
            // subscription.
            var calibrationWrappers = LoadCalibrations();
            Calibrations = new ObservableCollection<CalibrationWrapper>(calibrationWrappers);
            shellService.GetActiveDocumentObservable().Subscribe(ApplyActiveDocument);
            var activeDocument = shellService.GetActiveDocument();
            ApplyActiveDocument(activeDocument);
        }

        private IEnumerable<CalibrationWrapper> LoadCalibrations()
        {
            // With no stored list, a list holding only the None calibration is used. The default
            // is the wrapper whose id matches the stored default id. Failing that it is the None
            // preset, then the first item. For example, a stored list [A, B] with an unmatched id
            // and no None entry makes A the default. Only a stored but empty list throws.
            var setting = settingsService.GetSetting<CalibrationsList>("Calibrations");
            if (setting == null)
            {
                setting = new CalibrationsList();
                setting.Add(CalibrationsList.NoneCalibration);
            }
            // ToArray keeps one set of wrapper instances, so the IsDefault flags set below survive
            // in the returned items. A deferred Select would build fresh wrappers on each
            // enumeration.
            var calibrationWrappers = setting.Select(x => new CalibrationWrapper((CalibrationModel) x.Clone())).ToArray();
            var defaultCalibrationId = settingsService.GetSetting<Guid>("DefaultCalibration");
            var defaultCalibration = calibrationWrappers.FirstOrDefault(x => x.Model.Id == defaultCalibrationId);
            if (defaultCalibration != null)
            {
                defaultCalibration.IsDefault = true;
            }
            else
            {
                var noneCalibration = calibrationWrappers.FirstOrDefault(x => x.Model.Id == CalibrationsList.NoneCalibration.Id);
                if (noneCalibration != null)
                {
                    noneCalibration.IsDefault = true;
                }
                else if (calibrationWrappers.Any())
                {
                    calibrationWrappers.First().IsDefault = true;
                }
                else
                {
                    throw new InvalidOperationException("Calibration list should not be empty.");
                }
            }
            return calibrationWrappers;
        }

        private void ApplyActiveDocument(DockableViewModelBase dockableViewModelBase)
        {
            activeImageEditor = dockableViewModelBase as ImageEditorViewModel;
            ApplyCommand.RaiseCanExecuteChanged();
        }

        private bool ApplyCanExecute(IList arg)
        {
            return activeImageEditor != null;
        }

        /// <summary>
        /// An empty selection does nothing. Single throws if the parameter does not hold exactly
        /// one CalibrationWrapper. The editor receives a clone of the model, not the instance shown
        /// in the list.
        /// </summary>
        private void ApplyExecute(IList items)
        {
            if (items.Count == 0)
                return;
            var item = items.OfType<CalibrationWrapper>().Single();
            activeImageEditor.Calibration = (CalibrationModel) item.Model.Clone();
        }

        private bool DeleteCanExecute(IList arg)
        {
            return SelectedCalibration != null && !SelectedCalibration.IsDefault && !SelectedCalibration.IsPreset;
        }

        /// <summary>
        /// The command parameter is checked again here because it can differ from
        /// SelectedCalibration. An invalid request throws rather than being ignored.
        /// </summary>
        private void DeleteExecute(IList items)
        {
            var item = items.OfType<CalibrationWrapper>().SingleOrDefault();
            if (item == null)
                throw new InvalidOperationException("Delete failed. Calibration is not selected.");
            if (item.IsDefault || item.IsPreset)
                throw new InvalidOperationException("Default or Preset calibration can't be deleted.");
            Calibrations.Remove(item);
        }

        private void SetAsDefaultExecute(IList items)
        {
            var selectedItem = items.OfType<CalibrationWrapper>().SingleOrDefault();
            // Clears every other flag, so at most one item is default. If the parameter holds no
            // wrapper, all flags are cleared and Save then stores Guid.Empty.
            Calibrations.ForEach(x => x.IsDefault = (x == selectedItem));
            // IsDefault feeds DeleteCanExecute, so the new default must become undeletable right
            // away.
            DeleteCommand.RaiseCanExecuteChanged();
        }

        private bool SetAsDefaultCanExecute(IList arg)
        {
            return SelectedCalibration != null && !SelectedCalibration.IsDefault;
        }

        private async void SaveExecute()
        {
            var originalCalibrations = settingsService.GetSetting<CalibrationsList>("Calibrations");
            var newCalibration = new CalibrationsList();
            // ToArray runs CheckAndSetIfNew on every model now, before the default lookup below. A
            // default calibration that gets a new id is therefore saved as default under that new
            // id. The list keeps the collection's order and may be empty.
            var array = Calibrations.Select(x => x.Model).Select(x => CheckAndSetIfNew(x, originalCalibrations)).ToArray();
            if (array.Any())
            {
                newCalibration.AddRange(array);
            }
            settingsService.SaveSetting("Calibrations", newCalibration);

            var defaultCalibrationWrapper = Calibrations.SingleOrDefault(x => x.IsDefault);
            var defaultCalibrationId = defaultCalibrationWrapper == null ? Guid.Empty : defaultCalibrationWrapper.Model.Id;
            settingsService.SaveSetting("DefaultCalibration", defaultCalibrationId);

            // Both settings are saved before the view model closes with a result of true.
            await CloseViewModelAsync(true);
        }

        /// <summary>
        /// A model keeps its id when there is no stored list, when its id is not stored, or when
        /// its Coefficient and Unit both match the stored entry. Otherwise the model itself gets a
        /// new Guid. For example, stored id X with coefficient 2.0 edited to 2.5 is saved under a
        /// new id Y, and X drops out of the saved list.
        /// </summary>
        private CalibrationModel CheckAndSetIfNew(CalibrationModel calibration, CalibrationsList originalCalibrations)
        {
            if (originalCalibrations == null)
                return calibration;
            var originalModel = originalCalibrations.SingleOrDefault(x => x.Id == calibration.Id);
            if (originalModel == null)
                return calibration;
            if (calibration.Coefficient == originalModel.Coefficient && calibration.Unit == originalModel.Unit)
                return calibration;
            calibration.Id = Guid.NewGuid();
            return calibration;
        }

        private async void CancelExecute()
        {
            // Settings are not touched, so edits made to the wrappers are not stored.
            await CloseViewModelAsync(false);
        }

        /// <summary>
        /// Pairs a model with an IsDefault flag registered as a Catel property, so flag changes
        /// raise notifications. IsPreset is true only for the None calibration's id, and Model is
        /// set only by the constructor.
        /// </summary>
        public class CalibrationWrapper : ModelBase
        {
            public static readonly PropertyData IsDefaultProperty = RegisterProperty("IsDefault", typeof(bool));

            public CalibrationModel Model { get; private set; }

            public bool IsPreset
            {
                get { return Model != null && Model.Id == CalibrationsList.NoneCalibration.Id; }
            }

            public bool IsDefault
            {
                get { return GetValue<bool>(IsDefaultProperty); }
                set { SetValue(IsDefaultProperty, value); }
            }

            public CalibrationWrapper(CalibrationModel model)
            {
                Model = model;
            }
        }
    }
}
