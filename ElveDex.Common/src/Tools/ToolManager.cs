using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

// ReSharper disable CheckNamespace

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// An implementation of <see cref="IToolManager{TContext}" />.
    /// </summary>
    /// <typeparam name="TContext">The type of the context data (see Remarks section below).</typeparam>
    /// <remarks>
    /// <para>
    /// The type parameter <typeparamref name="TContext" /> defines the type of the context object that the tools managed by
    /// this instance can access and manipulate as part of their work.  The type you use is generally
    /// tool application-specific.  For example:
    /// </para>
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// If you use <see cref="IToolManager{TContext}" /> to manage tools in your WPF Diagram Designer, your
    /// <typeparamref name="TContext" /> would be your view-model for the design surface.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// If you use <see cref="IToolManager{TContext}" /> to manage tools in your NinjaPaint app, your
    /// <typeparamref name="TContext" /> would be type that describes a bitmap that can be painted on.
    /// </description>
    /// </item>
    /// </list>
    /// <para>
    /// Tools are expected to take full responsibility for managing their own input state and
    /// to raise their completion event when an interaction is finished.
    /// </para>
    /// </remarks>
    public class ToolManager<TContext> : IToolManager<TContext>, INotifyPropertyChanged, IDisposable
    {
        #region data
        /// <summary>
        /// Copied into every ToolSwitch. When true, unchecking a switch deactivates its tool, which
        /// falls back to the default tool.
        /// </summary>
        private readonly bool allowUncheck;
        private readonly IDictionary<object, ToolSwitch> toolSwitches = new Dictionary<object, ToolSwitch>();
        private readonly IDictionary<object, ITool<TContext>> tools = new Dictionary<object, ITool<TContext>>();

        /// <summary>
        /// The completion behavior is kept per tool instance, so a tool registered under several
        /// keys keeps only one entry. A second Add for the same tool throws.
        /// </summary>
        private readonly ConditionalWeakTable<ITool<TContext>, ToolMetadata> toolMetadataTable =
            new ConditionalWeakTable<ITool<TContext>, ToolMetadata>();

        private ToolCompletionBehavior? completionBehaviorOverride;
        private ITool<TContext> defaultTool;
        private ITool<TContext> activeTool;
        #endregion

        #region class ToolMetadata
        private sealed class ToolMetadata
        {
            public ToolMetadata(ToolCompletionBehavior completionBehavior)
            {
                this.CompletionBehavior = completionBehavior;
            }

            public ToolCompletionBehavior CompletionBehavior { get; private set; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initialize a new instance of <see cref="ToolManager{TContext}" />.
        /// </summary>
        /// <param name="allowUncheck">Determine whether can uncheck in menu if set true.</param>
        public ToolManager(bool allowUncheck = false)
        {
            this.allowUncheck = allowUncheck;
        }
        #endregion

        #region IToolManager<TContext> Members
        /// <summary>
        /// Gets a tool switch object for a particular tool registered with the key value passed
        /// in as a parameter.  If no tools have been registered with the given key value, this
        /// will be <c>null</c>.
        /// </summary>
        public IToolSwitch<TContext> this[object key]
        {
            get
            {
                if (key == null)
                    return null;
                ToolSwitch toolSwitch;
                if (!this.toolSwitches.TryGetValue(key, out toolSwitch))
                    return null;
                return toolSwitch;
            }
        }

        /// <summary>
        /// Gets or sets the currently active tool.  When you set this value, it must be an
        /// <see cref="ITool" /> that was registered with this instance.
        /// </summary>
        public ITool<TContext> ActiveTool
        {
            get { return activeTool; }
            set
            {
                if (value != null &&
                    !tools.Values.Contains(value))
                    throw new ArgumentException("The tool is not registered", "value");

                // Equality is checked against the requested value, not against the resolved one.
                // Setting null while the default tool is already active still refreshes and raises
                // the change.
                if (!Equals(value, activeTool))
                {
                    // Null means "fall back to the default". This can only be null if no default
                    // tool has been set, or after Dispose.
                    activeTool = value ?? defaultTool;
                    Refresh();
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that, where it is not <c>null</c>, overrides
        /// the <see cref="ToolCompletionBehavior" /> setting for each tool managed by this instance.
        /// Leave the value <c>null</c> to allow the settings for each individual tool to prevail.
        /// </summary>
        public ToolCompletionBehavior? CompletionBehaviorOverride
        {
            get { return completionBehaviorOverride; }
            set
            {
                if (!Equals(completionBehaviorOverride, value))
                {
                    completionBehaviorOverride = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Register a tool with this manager instance.
        /// </summary>
        /// <param name="tool">The tool to register.</param>
        /// <param name="key">
        /// A key value under which this tool will be registered.  This can be used to programatically activate a tool,
        /// and to find the tool switch UX controller through the <see cref="this" /> indexer.
        /// </param>
        /// <param name="toolCompletionBehavior">The completion behavior for this tool.</param>
        /// <returns>
        /// The <see cref="IToolManager{TContext}" /> instance on which this method was called
        /// (to support method call chaining).
        /// </returns>
        public IToolManager<TContext> RegisterTool(ITool<TContext> tool, object key,
                                                   ToolCompletionBehavior toolCompletionBehavior = ToolCompletionBehavior.Preserve)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Dictionary.Add throws if the key is already registered, and ToolMetadata.Add throws
            // if the tool instance is already registered. A null tool reaches the weak-table Add,
            // which rejects a null key.
            this.tools.Add(key, tool);
            this.toolMetadataTable.Add(tool, new ToolMetadata(toolCompletionBehavior));
            // The manager subscribes here and unsubscribes only in Dispose.
            tool.Completed += OnToolCompleted;

            var toolSwitch = new ToolSwitch(this, key, this.allowUncheck);
            this.toolSwitches.Add(key, toolSwitch);

            return this;
        }

        private void OnToolCompleted(object sender, EventArgs e)
        {
            // The override, if set, beats the per-tool setting. If neither is found, Preserve
            // applies and the tool stays active.
            ToolCompletionBehavior completionBehavior = ToolCompletionBehavior.Preserve;

            if (this.completionBehaviorOverride.HasValue)
                completionBehavior = this.completionBehaviorOverride.Value;
            else
            {
                var tool = (ITool<TContext>)sender;
                ToolMetadata toolMetadata;
                if (this.toolMetadataTable.TryGetValue(tool, out toolMetadata))
                    completionBehavior = toolMetadata.CompletionBehavior;
            }

            if (completionBehavior == ToolCompletionBehavior.ResetToDefault)
                ActiveTool = this.defaultTool;
        }

        /// <summary>
        /// Set the default tool of this manager instance.
        /// </summary>
        /// <param name="key">The key under which the default tool is registered.</param>
        /// <returns>
        /// The <see cref="IToolManager{TContext}" /> instance on which this method was called
        /// (to support method call chaining).
        /// </returns>
        public IToolManager<TContext> SetDefaultTool(object key)
        {
            // The key indexer throws KeyNotFoundException for an unknown key, so the default tool
            // must be registered first.
            this.defaultTool = this.tools[key];
            this.ActiveTool = this.defaultTool;
            return this;
        }

        /// <summary>
        /// Unregister tools and empty the important state of this manager instance.
        /// </summary>
        public void Dispose()
        {
            foreach (var tool in this.tools.Values)
            {
                tool.Completed -= OnToolCompleted;
                this.toolMetadataTable.Remove(tool);
            }
            this.toolSwitches.Clear();
            this.tools.Clear();
            this.defaultTool = null;
            // An empty property name tells WPF bindings that all properties changed. activeTool is
            // not cleared here.
            OnPropertyChanged(string.Empty);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Refresh this instance.
        /// </summary>
        protected virtual void Refresh()
        {
            OnPropertyChanged(string.Empty);
            foreach (var toolSwitch in this.toolSwitches.Values)
                toolSwitch.OnPropertyChanged(string.Empty);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Occurs when a property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region class ToolSwitch
        /// <summary>
        /// A view-facing toggle for one key. It reads its state through the manager instead of
        /// storing it, so it is never out of sync with ActiveTool.
        /// </summary>
        private class ToolSwitch : IToolSwitch<TContext>, IToolSwitch, INotifyPropertyChanged
        {
           #region data
            private readonly ToolManager<TContext> manager;
            private readonly object key;
            private readonly bool allowUncheck;
            #endregion

            #region constructor
            public ToolSwitch(ToolManager<TContext> manager, object key, bool allowUncheck)
            {
                this.manager = manager;
                this.key = key;
                this.allowUncheck = allowUncheck;
            }
            #endregion

            #region IToolSwitch<TContext> Members
            /// <summary>
            /// Gets the tool that this switch relates to.
            /// </summary>
            public ITool<TContext> Tool
            {
                // Throws KeyNotFoundException once the manager has been disposed, because the
                // tools dictionary is cleared.
                get { return this.manager.tools[key]; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this tool switch is the active tool.
            /// Set this to <c>true</c> to make the tool this tool switch activates the active tool.
            /// </summary>
            public bool IsActive
            {
                get
                {
                    // A switch with a null key stands for "no tool", although RegisterTool never
                    // creates one with a null key.
                    if (key == null)
                        return null == this.manager.ActiveTool;

                    ITool<TContext> tool;
                    return this.manager.tools.TryGetValue(key, out tool) &&
                           Equals(tool, this.manager.ActiveTool);
                }
                set
                {
                    if (value)
                    {
                        ITool<TContext> tool = (null != key ? this.manager.tools[key] : null);
                        this.manager.ActiveTool = tool;
                    }
                    else // false
                    {
                        if (this.allowUncheck)
                        {
                            this.manager.ActiveTool = null;
                        }
                        else
                        {
                            // When unchecking is not allowed, the switch refuses the change.
                            // Raising the change events makes a toggle control read IsActive again
                            // and show itself checked.
                            this.manager.OnPropertyChanged(string.Empty);
                            this.OnPropertyChanged();
                        }
                    }
                }
            }

            ITool IToolSwitch.Tool { get { return Tool; } }
            #endregion

            protected internal virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                var handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
        #endregion
    }
}
