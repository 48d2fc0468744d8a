/*
 * Builds the ribbon's contextual tab groups and tabs from the builders held by the ribbon builder
 * service, each set ordered by its Order value. It then answers messages that look up or select a
 * tab by Uri. Groups are created before tabs because a tab naming a contextual group finds it
 * through the Uri-to-name map filled while the groups are made. Each tab stores its builder Uri in
 * a read-only attached property, and both message handlers match against that value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Fluent;
using ElveDex.Backstage.UI.ViewModels;
using ElveDex.Backstage.UI.Views;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.ViewModels;
using ElveDex.Messages;
using System.Windows.Interactivity;

namespace ElveDex.Behaviors
{
    using Catel.Messaging;

    public class RibbonTabsBehavior : Behavior<Ribbon>
    {
        /// <summary>
        /// Read-only attached property holding each created tab's builder Uri; only this class can
        /// write it, through the key below.
        /// </summary>
        public static readonly DependencyProperty UriProperty;

        private static readonly DependencyPropertyKey UriPropertyKey;

        /// <summary>
        /// Maps each contextual group builder's Uri to the generated Name of its group; a duplicate
        /// Uri makes Dictionary.Add throw while attaching.
        /// </summary>
        private readonly IDictionary<Uri, string> contextualGroupNames = new Dictionary<Uri, string>();

        private readonly ILanguageService languageService;

        private readonly IMessageMediator messageMediator;

        private readonly IRibbonBuilderService ribbonBuilderService;

        private readonly IViewLocator viewLocator;

        public RibbonTabsBehavior()
        {
            var serviceLocator = ServiceLocator.Default;
            this.languageService = serviceLocator.ResolveType<ILanguageService>();
            this.ribbonBuilderService = serviceLocator.ResolveType<IRibbonBuilderService>();
            this.viewLocator = serviceLocator.ResolveType<IViewLocator>();
            this.messageMediator = serviceLocator.ResolveType<IMessageMediator>();
        }

        static RibbonTabsBehavior()
        {
            UriPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
                "Uri", typeof(Uri), typeof(RibbonTabsBehavior), new PropertyMetadata(null));
            UriProperty = UriPropertyKey.DependencyProperty;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // create contextual tab groups
            foreach (var builder in
                this.ribbonBuilderService.GetContextualGroupBuilders().OrderBy(x => x.Order))
            {
                var group = this.CreateGroup(builder);
                
                this.contextualGroupNames.Add(builder.Uri, group.Name);

                this.AssociatedObject.ContextualGroups.Add(group);
            }

            // create tabs
            foreach (var builder in
                this.ribbonBuilderService.GetTabBuilders().OrderBy(x => x.Order))
            {
                var tab = this.CreateTab(builder);

                this.AssociatedObject.Tabs.Add(tab);
            }

            // Handlers are registered only after every tab has been added, so lookups run against
            // the complete set of tabs.
            this.messageMediator.Register<GetRibbonTabMessage>(this, this.OnGetRibbonTab);
            this.messageMediator.Register<ActivateRibbonTabMessage>(this, this.OnActivateRibbonTab);
        }

        protected override void OnDetaching()
        {
            this.messageMediator.UnregisterRecipient(this);
            base.OnDetaching();
        }

        private RibbonContextualTabGroup CreateGroup(IContextualGroupRegistrationBuilder builder)
        {
            // The Name is Group_ followed by a new GUID in N format (32 hex digits), which makes
            // it unique; tabs find their group again by this name.
            var group = new RibbonContextualTabGroup()
            {
                Header = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(builder.TitleResourceKey, CultureInfo.CurrentUICulture, null, null),
                Background = builder.Background,
                BorderBrush = builder.BorderBrush,
                Name = string.Format("Group_{0:N}", Guid.NewGuid()),
                Visibility = Visibility.Visible
            };

            return group;
        }

        private RibbonTabItem CreateTab(ITabRegistrationBuilder builder)
        {
            var viewModel = this.CreateTabViewModel(builder);
            var viewType = this.ResolveTabType(builder);
            var tab = (RibbonTabItem)TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(viewType);
            tab.DataContext = viewModel;
            tab.Visibility = builder.InitialVisibility;
            
            // The Uri stored here is the key later matched by OnGetRibbonTab and
            // OnActivateRibbonTab.
            SetUri(tab, builder.Uri);

            if (builder.ContrextGroupUri != null)
            {
                // The group Uri must belong to a registered contextual group builder, otherwise
                // the indexer throws KeyNotFoundException; if no group carries the name, Group
                // becomes null.
                var groupName = this.contextualGroupNames[builder.ContrextGroupUri];
                tab.Group = this.AssociatedObject.ContextualGroups.FirstOrDefault(x => object.Equals(x.Name, groupName));
            }

            return tab;
        }

        private object CreateTabViewModel(ITabRegistrationBuilder builder)
        {
            object result;

            // A given view model type is built by the type factory, which fills the constructor
            // parameters it can resolve; a null result becomes an exception naming the type.
            if (builder.ViewModelType != null)
            {
                result = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(builder.ViewModelType);
                if (result == null)
                {
                    throw new InvalidOperationException(
                        string.Format("Failed to create view model of type {0}.", builder.ViewModelType.AssemblyQualifiedName));
                }
            }
            else
            {
                // Without a view model type, a default view model gets the localized title and the
                // builder's starting visibility.
                result = new DefaultRibbonTabViewModel()
                {
                    Title = this.languageService.GetString(builder.TitleResourceKey, CultureInfo.CurrentUICulture),
                    Visibility = builder.InitialVisibility
                };
            }

            return result;
        }

        /// <summary>
        /// Resolves the view for the builder's view model type, or for the default view model type
        /// when none is given. A resolved view must derive from RibbonTabItem, and when nothing
        /// resolves the default tab view is used.
        /// </summary>
        private Type ResolveTabType(ITabRegistrationBuilder builder)
        {
            var viewModelType = builder.ViewModelType ?? typeof(DefaultRibbonTabViewModel);
            var viewType = this.viewLocator.ResolveView(viewModelType);
            if (viewType != null)
            {
                if (!typeof(RibbonTabItem).IsAssignableFrom(viewType))
                {
                    throw new InvalidOperationException("The view associated with ribbon tab view model is not a RibbonTabItem.");
                }

                return viewType;
            }
            else
            {
                return typeof(DefaultRibbonTabView);
            }
        }

        private void OnGetRibbonTab(GetRibbonTabMessage message)
        {
            if (this.AssociatedObject != null)
            {
                // Tabs are matched by Uri equality. When none matches, RibbonTab is left
                // untouched; a match whose DataContext is not an IRibbonTabViewModel sets it to
                // null.
                var target = this.AssociatedObject.Tabs.FirstOrDefault(t => object.Equals(message.Data, GetUri(t)));
                if (target != null)
                {
                    message.RibbonTab = target.DataContext as IRibbonTabViewModel;
                }
            }
        }

        private void OnActivateRibbonTab(ActivateRibbonTabMessage message)
        {
            if (this.AssociatedObject != null)
            {
                var target = this.AssociatedObject.Tabs.FirstOrDefault(t => object.Equals(message.Data, GetUri(t)));
                if (target != null)
                {
                    // An unknown Uri leaves the current selection as it is.
                    this.AssociatedObject.SelectedTabItem = target;
                }
            }
        }

        private static Uri GetUri(DependencyObject target)
        {
            return (Uri)target.GetValue(UriProperty);
        }

        private static void SetUri(DependencyObject target, Uri value)
        {
            target.SetValue(UriPropertyKey, value);
        }
    }
}
