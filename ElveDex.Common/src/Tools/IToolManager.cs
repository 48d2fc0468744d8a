/*
 * Registers tools under keys, exposes a switch for each key and the active tool, and sets a
 * default tool. Registration calls return the manager, so they can be chained.
 */
using System;
using System.ComponentModel;

namespace ElveDex.Common.Tools
{
    public interface IToolManager<TContext> : INotifyPropertyChanged, IDisposable
    {
        IToolSwitch<TContext> this[object key] { get; }
        ITool<TContext> ActiveTool { get; set; }

        IToolManager<TContext> RegisterTool(ITool<TContext> tool, object key, ToolCompletionBehavior toolCompletionBehavior = ToolCompletionBehavior.Preserve);

        IToolManager<TContext> SetDefaultTool(object key);
    }
}
