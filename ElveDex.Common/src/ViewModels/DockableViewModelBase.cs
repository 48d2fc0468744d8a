/*
 * Base for view models shown as dockable panels, holding their active, visible, selected and icon
 * state as Catel properties. The constructor looks up a localized title for the concrete type. It
 * also sets up NotifyInitialized, a task wrapper that completes once the view model's
 * InitializedAsync event fires. Changes to IsActive, IsVisible and IconSource go through static
 * Catel callbacks that cast the sender and forward to virtual hooks, which derived classes
 * override; the base hooks do nothing.
 */
using System.Globalization;

namespace ElveDex.Common.ViewModels
{
    using System.Threading.Tasks;
    using System.Windows.Media;

    using Nito.AsyncEx;

    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;

    using ElveDex.Common.Services;

    public abstract class DockableViewModelBase : ViewModelBase
    {
        protected DockableViewModelBase(ILanguageService languageService)
        {
            LanguageService = languageService;
            // GetType returns the runtime type, so each derived view model gets its own localized
            // Title under the current UI culture.
            Title = languageService.GetString(GetType(), "Title", CultureInfo.CurrentUICulture);
            IsDirty = false;
            // The handler below completes this source; TrySetResult, unlike SetResult, does not
            // throw if the event is raised again.
            TaskCompletionSource initTcs = new TaskCompletionSource();
            NotifyInitialized = NotifyTaskCompletion.Create(initTcs.Task);
            InitializedAsync += async (a, b) => initTcs.TrySetResult();
        }

        #region Properties

        public bool IsActive
        {
            get { return GetValue<bool>(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsVisible
        {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsSelected
        {
            get { return GetValue<bool>(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string ContentId
        {
            get { return GetValue<string>(ContentIdProperty); }
            set { SetValue(ContentIdProperty, value); }
        }

        public bool CanHide
        {
            get { return GetValue<bool>(CanHideProperty); }
            set { SetValue(CanHideProperty, value); }
        }

        public ImageSource IconSource
        {
            get { return GetValue<ImageSource>(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public ILanguageService LanguageService { get; }
        /// <summary>
        /// Lets bindings or callers observe when initialization has finished.
        /// </summary>
        public INotifyTaskCompletion NotifyInitialized { get; }

        public static readonly PropertyData IsActiveProperty = RegisterProperty<bool>(nameof(IsActive),
            typeof(bool),
            default(bool),
            OnIsActiveChanged);

        /// <summary>
        /// IsVisible starts true, while IsActive and CanHide start false.
        /// </summary>
        public static readonly PropertyData IsVisibleProperty = RegisterProperty<bool>(nameof(IsVisible),
            typeof(bool),
            true,
            OnIsVisibleChanged);

        public static readonly PropertyData IsSelectedProperty =
            RegisterProperty(nameof(IsSelected), typeof(bool));

        public static readonly PropertyData ContentIdProperty = RegisterProperty(nameof(ContentId), typeof(string));

        public static readonly PropertyData CanHideProperty = RegisterProperty<bool>(nameof(CanHide), typeof(bool), default(bool));

        public static readonly PropertyData IconSourceProperty = RegisterProperty(nameof(IconSource),
            typeof(ImageSource),
            null,
            OnIconSourceChanged);

        #endregion

        private static void OnIsVisibleChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            ((DockableViewModelBase)sender).OnIsVisibleChanged(e);
        }


        #region Methods

        private static void OnIsActiveChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            DockableViewModelBase viewModel = (DockableViewModelBase)sender;

            // Only a boxed true counts as activation; false or null calls OnDeactivated.
            if (true.Equals(e.NewValue))
            {
                viewModel.OnActivated();
            }
            else
            {
                viewModel.OnDeactivated();
            }
        }

        /// <summary>
        /// This callback is public, unlike the others, but it only forwards to the protected
        /// virtual hook.
        /// </summary>
        public static void OnIconSourceChanged(object sender, AdvancedPropertyChangedEventArgs args)
        {
            ((DockableViewModelBase)sender).OnIconSourceChanged(args);
        }
        

        /// <summary>
        /// The default answers Yes at once with an already completed task.
        /// </summary>
        public virtual Task<MessageResult> ConfirmSaveAndCloseViewModel()
        {
            return TaskEx.FromResult(MessageResult.Yes);
        }

        protected virtual void OnIconSourceChanged(AdvancedPropertyChangedEventArgs args)
        { }
        protected virtual void OnIsVisibleChanged(AdvancedPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnActivated() { }
        protected virtual void OnDeactivated() { }


        #endregion
    }



}
