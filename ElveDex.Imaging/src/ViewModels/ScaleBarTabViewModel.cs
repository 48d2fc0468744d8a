/*
 * Keeps a ribbon tab's bound ScaleBarModel in step with a shared data stream, and shows or hides
 * the tab from that model's IsVisible flag. The constructor subscribes twice to one shared-data
 * subscription. One subscription assigns each pushed model to ScaleBarModel. The other follows
 * property-change notifications of the latest model and saves each emitted value under the
 * "ScaleBarSettings" key. Assigning ScaleBarModel fires the registered change callback, which sets
 * Visibility from the model and attaches an IsVisibleChanged handler so later toggles reach the
 * tab. Until a model arrives, Visibility keeps its registered default of Hidden.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Catel.Collections;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.Controls;
using ElveDex.Common.Extensions;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Settings;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.ViewModels
{
    /// <summary>
    /// Вкладка ScaleBar'a в ленте.
    /// </summary>
    public class ScaleBarTabViewModel : ViewModelBase
    {

        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="sharedDataService">Сервис разделяемых данных.</param>
        /// <param name="settingsService">Сервис настроек.</param>
        public ScaleBarTabViewModel(ISharedDataService<ScaleBarModel, ScaleBarModel> sharedDataService, ISettingsService settingsService)
        {
            var sharedDataSubscribtion = sharedDataService.GetSharedDataSubcribtion();

            // ReSharper disable ImplicitlyCapturedClosure
            sharedDataSubscribtion.Subscribe(x => ScaleBarModel = x);

            // Switch keeps only the notifications of the most recently pushed model and drops
            // those of the previous one, so only the current model's changes are saved.
            sharedDataSubscribtion
                .Select(x => x.FromNotifyPropertyChanged())
                .Switch()
                .Subscribe(x => settingsService.SaveSetting("ScaleBarSettings", x));
            // ReSharper restore ImplicitlyCapturedClosure
        }

        #endregion


        /// <summary>
        /// Получение коллекции доступных для выбора типов ограничений размеров элемента управления Ruler.
        /// </summary>
        public Array AvailableLengthRestrictionTypes
        {
            get
            {
                // Every member of LengthRestrictionType is offered; unlike the unit list, none is
                // filtered out.
                return Enum.GetValues(typeof(LengthRestrictionType));
            }
        }

        /// <summary>
        /// Получение коллекции доступных для выбора усиленние шрифта.
        /// </summary>
        public FontWeight[] AvailableFontWeights
        {
            get
            {
                // Only Normal and Bold are offered as choices.
                return new[] {FontWeights.Normal, FontWeights.Bold};
            }
        }
        
        /// <summary>
        /// Отображение вкладки в ленте.
        /// </summary>
        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        /// <summary>
        /// Модель данных ScaleBar'a.
        /// </summary>
        public ScaleBarModel ScaleBarModel
        {
            get { return (ScaleBarModel)GetValue(ScaleBarModelProperty); }
            set { SetValue(ScaleBarModelProperty, value); }
        }

        /// <summary>
        /// Static callback registered with ScaleBarModelProperty; it forwards to the instance
        /// overload on the view model that raised the change.
        /// </summary>
        private static void ScaleBarChangedEventHandler(object sender, AdvancedPropertyChangedEventArgs advancedPropertyChangedEventArgs)
        {
            ((ScaleBarTabViewModel)sender).ScaleBarChangedEventHandler();
        }

        private void ScaleBarChangedEventHandler()
        {
            // A null model collapses the tab rather than restoring the Hidden default.
            if (ScaleBarModel == null)
            {
                SetVisibility(false);
                return;
            }

            SetVisibility(ScaleBarModel.IsVisible);
            // A handler is attached to each model assigned here; it reads IsVisible from the
            // sender, so it follows the model that raised the event.
            ScaleBarModel.IsVisibleChanged += (sender, args) => SetVisibility(((ScaleBarModel)sender).IsVisible);
        }

        private void SetVisibility(bool x)
        {
            // False maps to Collapsed, so the tab also gives up its layout space.
            Visibility = x ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Registration of view model properties

        /// <summary>
        /// Регистрация свойства отображения вкладки в ленте.
        /// </summary>
        public static readonly PropertyData VisibilityProperty =
            RegisterProperty("Visibility", typeof(Visibility), Visibility.Hidden);

        /// <summary>
        /// Регистрация модели данных ScaleBar'a.
        /// </summary>
        public static readonly PropertyData ScaleBarModelProperty =
            RegisterProperty("ScaleBarModel", typeof(ScaleBarModel), null, ScaleBarChangedEventHandler);

        #endregion
    }
}
