/*
 * View model for a backstage button that is built from a registration and holds no view model of
 * its own. It stores visibility, enabled state, a command and its parameter as Catel registered
 * properties, so setting them raises change notification for the bound view. Title re-exposes the
 * base Title.
 */
using System.Windows.Input;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.ViewModels;

namespace ElveDex.Backstage.UI.ViewModels {
    public class DefaultRibbonBackstageButtonViewModel : ViewModelBase, IRibbonBackstageButtonViewModel {
        #region Properties

        public bool IsVisible {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsEnabled {
            get { return GetValue<bool>(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public ICommand Command {
            get { return GetValue<ICommand>(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter {
            get { return GetValue<object>(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

#pragma warning disable 108
        /// <summary>
        /// Re-declares the base Title as a member of this class. Warning 108 about hiding a member
        /// is suppressed around it.
        /// </summary>
        public string Title {
            get { return base.Title; }
            set { base.Title = value; }
        }
#pragma warning restore 108

        #endregion

        #region Property definitions

        /// <summary>
        /// IsVisible and IsEnabled default to true, so a new button shows and is clickable. Command
        /// and CommandParameter have no default given and start as null.
        /// </summary>
        public static readonly PropertyData IsVisibleProperty = RegisterProperty<bool>("IsVisible", typeof (bool), true);
        public static readonly PropertyData IsEnabledProperty = RegisterProperty<bool>("IsEnabled", typeof (bool), true);
        public static readonly PropertyData CommandProperty = RegisterProperty("Command", typeof (ICommand));
        public static readonly PropertyData CommandParameterProperty = RegisterProperty("CommandParameter", typeof (object));

        #endregion
    }
}
