/*
 * Fills a Fluent backstage tab control with buttons, tabs and separators, and chooses which tab is
 * selected when the backstage opens. OnAttached asks the ribbon builder service for backstage
 * builders and adds one element per builder in Order sequence. Each element gets a view model, a
 * resolved view type and a read-only Uri attached value. An OpenBackstageMessage only records a
 * pending tab, found by that Uri. The tab is selected later, when the enclosing Backstage raises
 * IsOpenChanged with true, so the message must arrive before the backstage opens. Loaded and
 * Unloaded attach and drop the IsOpenChanged subscription on the ancestor Backstage.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Catel.IoC;
using Catel.Messaging;
using Catel.MVVM;
using Catel.Services;
using Catel.Windows;
using Fluent;
using ElveDex.Backstage.UI.ViewModels;
using ElveDex.Backstage.UI.Views;
using ElveDex.Common.Messages;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.ViewModels;
using IServiceLocator = Catel.IoC.IServiceLocator;

namespace ElveDex.Backstage.UI.Behaviors {
    public class RibbonBackstageBehavior : System.Windows.Interactivity.Behavior<BackstageTabControl> {
        private readonly ILanguageService languageService;
        private readonly IRibbonBuilderService ribbonBuilderService;
        private readonly IViewLocator viewLocator;
        private readonly IMessageMediator messageMediator;
        /// <summary>
        /// Found on the first Loaded and cleared on Unloaded, so a later Loaded searches for the
        /// ancestor and subscribes again.
        /// </summary>
        private Fluent.Backstage backstage;
        /// <summary>
        /// Pending target from the last matching OpenBackstageMessage; it is cleared only once it
        /// has actually been selected.
        /// </summary>
        private FrameworkElement tabToOpen;

        /// <summary>
        /// All four services are resolved from the default locator at construction, so they must be
        /// registered before the behavior is created.
        /// </summary>
        public RibbonBackstageBehavior() {
            var serviceLocator = ServiceLocator.Default;

            languageService = serviceLocator.ResolveType<ILanguageService>();
            ribbonBuilderService = serviceLocator.ResolveType<IRibbonBuilderService>();
            viewLocator = serviceLocator.ResolveType<IViewLocator>();
            messageMediator = serviceLocator.ResolveType<IMessageMediator>();
        }

        protected override void OnAttached() {
            var items = AssociatedObject.Items;

            // OrderBy is stable, so builders with equal Order keep the sequence the service
            // returns them in.
            foreach (var builder in ribbonBuilderService.GetBackstageBuilders().OrderBy(x => x.Order)) {
                object element = CreateElement(builder);
                
                items.Add(element);
            }

            // The recipient stays registered until OnDetaching calls UnregisterRecipient, so
            // messages are handled even while the control is unloaded.
            this.messageMediator.Register<OpenBackstageMessage>(this, OnOpenBackstage);
            this.AssociatedObject.Unloaded += OnUnloaded;
            this.AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnDetaching() {
            this.AssociatedObject.Loaded -= OnLoaded;
            this.AssociatedObject.Unloaded -= OnUnloaded;
            this.messageMediator.UnregisterRecipient(this);

            base.OnDetaching();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            // The null check stops a repeated Loaded from subscribing to IsOpenChanged a second
            // time.
            if (null == backstage) {
                backstage = AssociatedObject.FindLogicalOrVisualAncestorByType<Fluent.Backstage>();
                backstage.IsOpenChanged += OnIsOpenChanged;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e) {
            if (null != backstage) {
                backstage.IsOpenChanged -= OnIsOpenChanged;
                backstage = null;
            }
        }

        private void OnIsOpenChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // NewValue is a boxed bool, and false.Equals matches only a boxed false, so closing
            // the backstage changes nothing.
            if (false.Equals(e.NewValue)) {
                // Not open, nothing to do.
                return;
            }

            // A pending tab that is disabled is not cleared: it stays pending, and the first
            // enabled item is selected this time instead. If no item is enabled, FirstOrDefault
            // gives null and the selection is cleared.
            if (null != tabToOpen && tabToOpen.IsEnabled) {
                AssociatedObject.SelectedItem = tabToOpen;
                tabToOpen = null;
            } else {
                var nextTab = AssociatedObject.Items.OfType<FrameworkElement>().FirstOrDefault(x => x.IsEnabled);

                AssociatedObject.SelectedItem = nextTab;
            }
        }

        #region Message handlers

        private void OnOpenBackstage(OpenBackstageMessage message) {
            // Messages with null Data are ignored. Items are matched through Uri.Equals, and items
            // with no Uri set return null and never match. If nothing matches, any earlier pending
            // tab is kept.
            if (null != message.Data) {
                var tab = AssociatedObject.Items
                    .OfType<FrameworkElement>()
                    .FirstOrDefault(x => message.Data.Equals(GetUri(x)));

                if (null != tab) {
                    tabToOpen = tab;
                }
            }
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// The builder is tested as button, then tab, then separator, so a builder that implements
        /// more than one of these gets the first match. An unknown kind throws, which stops
        /// OnAttached with the earlier elements already added.
        /// </summary>
        private object CreateElement(IBackstageRegistrationBuilder builder) {
            var buttonBuilder = builder as IBackstageButtonRegistrationBuilder;
            if (null != buttonBuilder) {
                return CreateButton(buttonBuilder);
            }

            var tabBuilder = builder as IBackstageTabRegistrationBuilder;
            if (null != tabBuilder) {
                return CreateTab(tabBuilder);
            }

            if (builder is IBackstageSeparatorRegistrationBuilder) {
                return CreateSeparator();
            }

            throw new ArgumentException("Unknown builder type.", "builder");
        }

        private object CreateButton(IBackstageButtonRegistrationBuilder builder) {
            object viewModel = CreateButtonViewModel(builder);
            var viewType = ResolveView<Fluent.Button, DefaultRibbonBackstageButtonView, DefaultRibbonBackstageButtonViewModel>(builder.ViewModelType);
            // ResolveView only returns a type that derives from Fluent.Button, so the cast matches
            // the created instance.
            var button = (Fluent.Button) TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(viewType);

            button.DataContext = viewModel;
            // The Uri tag is what OnOpenBackstage compares against message.Data.
            SetUri(button, builder.Uri);
            return button;
        }

        private object CreateTab(IBackstageTabRegistrationBuilder builder) {
            object viewModel = CreateTabViewModel(builder);
            var viewType = ResolveView<BackstageTabItem, DefaultRibbonBackstageTabView, DefaultRibbonBackstageTabViewModel>(builder.ViewModelType);
            var tab = (BackstageTabItem) TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(viewType);

            tab.DataContext = viewModel;
            SetUri(tab, builder.Uri);

            return tab;
        }

        private static object CreateSeparator() {
            return new SeparatorTabItem();
        }

        /// <summary>
        /// A null viewModelType falls back to TViewModel. For example, a button builder with no
        /// ViewModelType looks up the view for DefaultRibbonBackstageButtonViewModel. If the
        /// locator knows no view, DefaultRibbonBackstageButtonView is used. A view found by the
        /// locator that does not derive from TView throws.
        /// </summary>
        private Type ResolveView<TView, TDefaultView, TViewModel>(Type viewModelType) where TDefaultView : TView {
            viewModelType = viewModelType ?? typeof (TViewModel);

            var viewType = viewLocator.ResolveView(viewModelType);
            if (null != viewType) {
                if (!typeof (TView).IsAssignableFrom(viewType)) {
                    throw new InvalidOperationException("The view associated with the view model has invalid type.");
                }

                return viewType;
            }

            return typeof (TDefaultView);
        }

        /// <summary>
        /// When the builder names a view model type, the type factory creates it, and
        /// TitleResourceKey and Command are not applied. Otherwise the default view model gets a
        /// title looked up in the current UI culture, plus the builder's command.
        /// </summary>
        private object CreateButtonViewModel(IBackstageButtonRegistrationBuilder builder) {
            object viewModel;

            if (builder.ViewModelType != null) {
                viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(builder.ViewModelType);
                if (viewModel == null) {
                    throw new InvalidOperationException(string.Format("Failed to create view model of type {0}.", builder.ViewModelType.AssemblyQualifiedName));
                }
            } else {
                viewModel = new DefaultRibbonBackstageButtonViewModel {
                    Title = languageService.GetString(builder.TitleResourceKey, CultureInfo.CurrentUICulture),
                    Command = builder.Command
                };
            }

            return viewModel;
        }

        /// <summary>
        /// Same rule as for buttons, but the default tab view model takes only the localized title.
        /// </summary>
        private object CreateTabViewModel(IBackstageTabRegistrationBuilder builder) {
            object viewModel;

            if (builder.ViewModelType != null) {
                viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(builder.ViewModelType);
                if (viewModel == null) {
                    throw new InvalidOperationException(string.Format("Failed to create view model of type {0}.", builder.ViewModelType.AssemblyQualifiedName));
                }
            } else {
                viewModel = new DefaultRibbonBackstageTabViewModel {
                    Title = languageService.GetString(builder.TitleResourceKey, CultureInfo.CurrentUICulture),
                };
            }

            return viewModel;
        }

        #endregion

        #region Uri

        /// <summary>
        /// The public field lets callers read the value. Only this class holds the key, so only
        /// SetUri can write it.
        /// </summary>
        public static readonly DependencyProperty UriProperty;
        private static readonly DependencyPropertyKey UriPropertyKey;

        /// <summary>
        /// The static constructor registers the key before either accessor can run. The default
        /// value is null.
        /// </summary>
        static RibbonBackstageBehavior() {
            UriPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
                "Uri",
                typeof (Uri),
                typeof (RibbonBackstageBehavior),
                new PropertyMetadata(null));

            UriProperty = UriPropertyKey.DependencyProperty;
        }

        private static Uri GetUri(DependencyObject target) {
            return (Uri) target.GetValue(UriProperty);
        }

        private static void SetUri(DependencyObject target, Uri value) {
            target.SetValue(UriPropertyKey, value);
        }

        #endregion
    }
}
