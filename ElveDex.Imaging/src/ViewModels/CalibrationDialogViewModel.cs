using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Services;

namespace ElveDex.Imaging.ViewModels
{
    using ElveDex.Common.Models;

    /// <summary>
    /// Диалоговое окно для добавления новой или редактирования существующей калибровки.
    /// </summary>
    public class CalibrationDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Сервис поставщика языковых данных.
        /// </summary>
        private readonly ILanguageService languageService;

        /// <summary>
        /// Фактор(Расстояние в мм/Размер в пикселях).
        /// </summary>
        private double factor;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CalibrationDialogViewModel class.
        /// </summary>
        /// <param name="languageService">Сервис поставщика языковых данных.</param>
        public CalibrationDialogViewModel(ILanguageService languageService)
        {
            // Used in validation to build the localized empty-name message.
            this.languageService = languageService;
            SaveCommand = new Command(SaveExecute);
            CancelCommand = new Command(CancelExecute);
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Имя калибровки.
        /// </summary>
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        
        /// <summary>
        /// Длина.
        /// </summary>
        public double SpatialLength
        {
            get { return GetValue<double>(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        /// <summary>
        /// Размер в пикселях.
        /// </summary>
        public double PixelLength
        {
            get { return GetValue<double>(PixelProperty); }
            set { SetValue(PixelProperty, value); }
        }

        /// <summary>
        /// Единица измерения длины.
        /// </summary>
        public LengthUnit Unit
        {
            get { return GetValue<LengthUnit>(UnitProperty); }
            set
            {
                SetValue(UnitProperty, value);
            }
        }

        /// <summary>
        /// Коллекция допустимых единиц измерения для длины.
        /// </summary>
        public Array Units
        {
            get
            {
                // Pixel is left out so it cannot be chosen as a unit.
                return Enum.GetValues(typeof(LengthUnit)).OfType<LengthUnit>().Where(x => x != LengthUnit.Pixel).ToArray();
            }
        }

        /// <summary>
        /// Фактор(Расстояние в мм/Размер в пикселях).
        /// </summary>
        public double Factor
        {
            get
            {
                return factor;
            }
            private set
            {
                // An exact comparison means only a real change raises PropertyChanged.
                if (factor == value)
                {
                    return;
                }

                factor = value;
                RaisePropertyChanged(() => Factor);
            }
        }

        /// <summary>
        /// Команда сохранения.
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Команда отмены.
        /// </summary>
        public ICommand CancelCommand { get; set; }
        #endregion

        #region Commands and Methods

        /// <summary>
        /// Метод выполнения команды сохранения. 
        /// </summary>
        private async void SaveExecute()
        {
            // Closing with true reports acceptance. Validation errors are handled by Catel before
            // the view model closes.
            await CloseViewModelAsync(true);
        }
        
        /// <summary>
        /// Метод выполнения команды отмены.
        /// </summary>
        private async void CancelExecute()
        {
            await CloseViewModelAsync(false);
        }

        /// <summary>
        /// Обновление коэффициента.
        /// </summary>
        private void UpdateFactor()
        {
            // Units per pixel. Example: 10 units over 200 pixels gives 0.05. Double division never
            // throws: a zero PixelLength gives infinity, and 0/0 gives NaN.
            Factor = this.SpatialLength / this.PixelLength;
        }

        /// <summary>
        /// Метод проверки корректности данных на форме.
        /// </summary>
        /// <param name="validationResults">Результат проверки.</param>
        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Only the name is validated. The lengths may be zero or negative.
            if (string.IsNullOrWhiteSpace(Name))
            {
                string messageTemplate = languageService.GetString(GetType(), "PropertyValueCouldntBeEmptyMessageTemplate", CultureInfo.CurrentUICulture);
                var fieldName = languageService.GetString(GetType(), "FieldName", CultureInfo.CurrentUICulture);
                validationResults.Add(new FieldValidationResult(NameProperty, ValidationResultType.Error, messageTemplate, fieldName));
            }
        }

        /// <summary>
        /// Any change to either length recalculates the factor.
        /// </summary>
        private static void OnSpatialLengthChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            ((CalibrationDialogViewModel)sender).UpdateFactor();
        }

        private static void OnPixelLengthChanged(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            ((CalibrationDialogViewModel)sender).UpdateFactor();
        }
        #endregion

        #region Registration of view model properties

        /// <summary>
        /// Регистрация свойства имени калибровки.
        /// </summary>
        public static readonly PropertyData NameProperty = RegisterProperty("Name", typeof(string));

        /// <summary>
        /// Регистрация свойства длины.
        /// </summary>
        public static readonly PropertyData LengthProperty = RegisterProperty<double>("SpatialLength", typeof(double), 0.0, OnSpatialLengthChanged);

        /// <summary>
        /// Регистрация свойства размера в пикселях.
        /// </summary>
        public static readonly PropertyData PixelProperty = RegisterProperty<double>("PixelLength", typeof(double), 0.0, OnPixelLengthChanged);

        /// <summary>
        /// Регистрация свойства единицы измерения длины.
        /// </summary>
        public static readonly PropertyData UnitProperty = RegisterProperty("Unit", typeof(LengthUnit));
        #endregion
    }
}
