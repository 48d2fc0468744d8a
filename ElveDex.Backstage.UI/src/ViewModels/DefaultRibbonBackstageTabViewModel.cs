/*
 * View model for a backstage tab built from a registration. It has a Catel-registered IsVisible
 * that defaults to true, and it re-exposes the base Title.
 */
using Catel.Data;
using Catel.MVVM;

namespace ElveDex.Backstage.UI.ViewModels {
    public class DefaultRibbonBackstageTabViewModel : ViewModelBase {
        #region Properties

#pragma warning disable 108
        /// <summary>
        /// Re-declares the base Title as a member of this class, with warning 108 for member hiding
        /// suppressed.
        /// </summary>
        public string Title {
            get { return base.Title; }
            set { base.Title = value; }
        }
#pragma warning restore 108

        public bool IsVisible {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        #endregion

        #region Property definitions

        public static readonly PropertyData IsVisibleProperty = RegisterProperty<bool>("IsVisible", typeof (bool), true);
        #endregion
    }
}
