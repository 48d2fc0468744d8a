/*
 * Keeps three lists of registration builders: contextual groups, ribbon tabs and backstage items.
 * The Register methods fill these lists, and each returns its builder so the caller can chain
 * WithOrder and other settings. The getters sort a snapshot by Order only when they are called.
 * Orders set after registration therefore still count, and items registered after a read appear
 * only in later reads. Finding and activating a tab keep no state here: they send a message
 * through the mediator, and lookup reads back what the receiver filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Catel.Messaging;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.ViewModels;
using ElveDex.Messages;

namespace ElveDex.Services
{
    /// <summary>
    /// Collects the registrations that the modules make and hands their builders to the ribbon and
    /// backstage behaviors, ordered by their Order (registration order among equals). Tabs are
    /// found and activated through messages to the ribbon that shows them.
    /// </summary>
    public class RibbonService : IRibbonService, IRibbonBuilderService
    {
        /// <summary>
        /// These lists hold builders in registration order. OrderBy is a stable sort, so that order
        /// decides among builders of equal Order. Duplicate URIs are not rejected: registering the
        /// same URI twice gives two builders.
        /// </summary>
        private readonly List<ContextualGroupRegistrationBuilder> contextualGroups = new List<ContextualGroupRegistrationBuilder>();
        private readonly List<TabRegistrationBuilder> tabs = new List<TabRegistrationBuilder>();
        private readonly List<IBackstageRegistrationBuilder> backstageItems = new List<IBackstageRegistrationBuilder>();
        /// <summary>
        /// The mediator is used only for tab lookup and activation; the ribbon that receives the
        /// messages does the actual work.
        /// </summary>
        private readonly IMessageMediator messageMediator;

        public RibbonService(IMessageMediator messageMediator)
        {
            this.messageMediator = messageMediator;
        }

        public IContextualGroupRegistrationBuilder RegisterContextualGroup(Uri groupUri, string headerKey)
        {
            var builder = new ContextualGroupRegistrationBuilder(groupUri, headerKey);
            this.contextualGroups.Add(builder);
            return builder;
        }

        /// <summary>
        /// This overload registers a tab with a fixed resource-key header and no view model type.
        /// The other overload sets the view model type and leaves the header key null.
        /// </summary>
        public ITabRegistrationBuilder RegisterTab(Uri tabUri, string headerKey, Visibility initialVisibility = Visibility.Visible)
        {
            return this.AddTab(new TabRegistrationBuilder(tabUri, headerKey, null, initialVisibility));
        }

        public ITabRegistrationBuilder RegisterTab(Uri tabUri, Type viewModelType, Visibility initialVisibility = Visibility.Visible)
        {
            return this.AddTab(new TabRegistrationBuilder(tabUri, null, viewModelType, initialVisibility));
        }

        /// <summary>
        /// This backstage button is defined by its view model type alone, with the header key and
        /// command left null. The next overload does the reverse.
        /// </summary>
        public IBackstageButtonRegistrationBuilder RegisterBackstageButton(Uri buttonUri, Type viewModelType)
        {
            return this.AddBackstageItem(new BackstageButtonRegistrationBuilder(buttonUri, null, viewModelType, null));
        }

        public IBackstageButtonRegistrationBuilder RegisterBackstageButton(Uri buttonUri, string headerKey, ICommand command)
        {
            return this.AddBackstageItem(new BackstageButtonRegistrationBuilder(buttonUri, headerKey, null, command));
        }

        public IBackstageSeparatorRegistrationBuilder RegisterBackstageSeparator(Uri separatorUri)
        {
            return this.AddBackstageItem(new BackstageSeparatorRegistrationBuilder(separatorUri));
        }

        public IBackstageTabRegistrationBuilder RegisterBackstageTab(Uri tabUri, Type viewModelType)
        {
            return this.AddBackstageItem(new BackstageTabRegistrationBuilder(tabUri, viewModelType));
        }

        /// <summary>
        /// Null while no ribbon shows a tab registered under this URI.
        /// </summary>
        public IRibbonTabViewModel GetRibbonTab(Uri tabUri)
        {
            // The answer is read from the same message object after the send. A handler must
            // therefore set RibbonTab while handling the message; if no handler does, it stays
            // null.
            var message = new GetRibbonTabMessage { Data = tabUri };
            this.messageMediator.SendMessage(message);
            return message.RibbonTab;
        }

        public void ActivateRibbonTab(Uri tabUri)
        {
            // Nothing reports back to the caller whether any ribbon had a tab with this URI.
            this.messageMediator.SendMessage(new ActivateRibbonTabMessage { Data = tabUri });
        }

        public IEnumerable<IContextualGroupRegistrationBuilder> GetContextualGroupBuilders()
        {
            // ToArray takes a snapshot, so callers may enumerate it while more registrations are
            // added. For example, A registered with Order 1, then B with 0, then C with 1 comes
            // out as B, A, C.
            return this.contextualGroups.OrderBy(x => x.Order).ToArray();
        }

        public IEnumerable<ITabRegistrationBuilder> GetTabBuilders()
        {
            return this.tabs.OrderBy(x => x.Order).ToArray();
        }

        public IEnumerable<IBackstageRegistrationBuilder> GetBackstageBuilders()
        {
            return this.backstageItems.OrderBy(x => x.Order).ToArray();
        }

        private ITabRegistrationBuilder AddTab(TabRegistrationBuilder builder)
        {
            this.tabs.Add(builder);
            return builder;
        }

        /// <summary>
        /// The method is generic so that each Register method gets back its own builder interface
        /// (button, separator or tab), while all of them land in the one backstage list.
        /// </summary>
        private T AddBackstageItem<T>(T builder)
            where T : IBackstageRegistrationBuilder
        {
            this.backstageItems.Add(builder);
            return builder;
        }

        /// <summary>
        /// Order starts at 0 for every builder. An item never given an order therefore sorts after
        /// those with negative orders and before those with positive ones.
        /// </summary>
        private abstract class BackstageRegistrationBuilder : IBackstageRegistrationBuilder
        {
            protected BackstageRegistrationBuilder(Uri uri, string titleResourceKey)
            {
                this.Uri = uri;
                this.TitleResourceKey = titleResourceKey;
            }

            public Uri Uri { get; }

            public string TitleResourceKey { get; }

            public int Order { get; protected set; }
        }

        /// <summary>
        /// A backstage tab passes a null title key to the base, so it is described only by its URI
        /// and view model type.
        /// </summary>
        private class BackstageTabRegistrationBuilder : BackstageRegistrationBuilder, IBackstageTabRegistrationBuilder
        {
            public BackstageTabRegistrationBuilder(Uri uri, Type viewModelType)
                : base(uri, null)
            {
                this.ViewModelType = viewModelType;
            }

            public Type ViewModelType { get; }

            /// <summary>
            /// WithOrder returns the same builder so calls can be chained. It takes effect whenever
            /// it is called before the backstage list is read.
            /// </summary>
            public IBackstageTabRegistrationBuilder WithOrder(int order)
            {
                this.Order = order;
                return this;
            }
        }

        private class BackstageButtonRegistrationBuilder : BackstageRegistrationBuilder, IBackstageButtonRegistrationBuilder
        {
            public BackstageButtonRegistrationBuilder(Uri uri, string titleResourceKey, Type viewModelType, ICommand command)
                : base(uri, titleResourceKey)
            {
                this.ViewModelType = viewModelType;
                this.Command = command;
            }

            public Type ViewModelType { get; }

            public ICommand Command { get; }

            public IBackstageButtonRegistrationBuilder WithOrder(int order)
            {
                this.Order = order;
                return this;
            }
        }

        /// <summary>
        /// A separator carries only its URI and its order.
        /// </summary>
        private class BackstageSeparatorRegistrationBuilder : BackstageRegistrationBuilder, IBackstageSeparatorRegistrationBuilder
        {
            public BackstageSeparatorRegistrationBuilder(Uri uri)
                : base(uri, null)
            {
            }

            public IBackstageSeparatorRegistrationBuilder WithOrder(int order)
            {
                this.Order = order;
                return this;
            }
        }

        /// <summary>
        /// A tab builder holds either TitleResourceKey or ViewModelType, depending on which
        /// RegisterTab overload created it; the other one is null.
        /// </summary>
        private class TabRegistrationBuilder : ITabRegistrationBuilder
        {
            public TabRegistrationBuilder(Uri uri, string titleResourceKey, Type viewModelType, Visibility initialVisibility)
            {
                this.Uri = uri;
                this.TitleResourceKey = titleResourceKey;
                this.ViewModelType = viewModelType;
                this.InitialVisibility = initialVisibility;
            }

            public string TitleResourceKey { get; }

            public Uri Uri { get; }

            public int Order { get; private set; }

            public Visibility InitialVisibility { get; }

            public Type ViewModelType { get; }

            /// <summary>
            /// This stays null until WithContextGroup is called, which leaves the tab outside any
            /// contextual group.
            /// </summary>
            public Uri ContrextGroupUri { get; private set; }

            /// <summary>
            /// The sort happens at read time, so the order may be set at any point before
            /// GetTabBuilders is called.
            /// </summary>
            public ITabRegistrationBuilder WithOrder(int order)
            {
                this.Order = order;
                return this;
            }

            public ITabRegistrationBuilder WithContextGroup(Uri contextGroupUri)
            {
                this.ContrextGroupUri = contextGroupUri;
                return this;
            }
        }

        /// <summary>
        /// Background and BorderBrush stay null unless WithBackground or WithBorderBrush set them.
        /// </summary>
        private class ContextualGroupRegistrationBuilder : IContextualGroupRegistrationBuilder
        {
            public ContextualGroupRegistrationBuilder(Uri uri, string titleResourceKey)
            {
                this.Uri = uri;
                this.TitleResourceKey = titleResourceKey;
            }

            public int Order { get; private set; }

            public Brush Background { get; private set; }

            public Brush BorderBrush { get; private set; }

            public Uri Uri { get; }

            public string TitleResourceKey { get; }

            public IContextualGroupRegistrationBuilder WithOrder(int order)
            {
                this.Order = order;
                return this;
            }

            public IContextualGroupRegistrationBuilder WithBackground(Brush background)
            {
                this.Background = background;
                return this;
            }

            public IContextualGroupRegistrationBuilder WithBorderBrush(Brush borderBrush)
            {
                this.BorderBrush = borderBrush;
                return this;
            }
        }
    }
}
