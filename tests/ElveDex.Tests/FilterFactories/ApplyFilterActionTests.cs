/*
 * Drives ApplyFilterAction through a fake undo manager and a factory that is also its own filter,
 * so one log records every call in order. The action runs through the undo manager, which keeps
 * the context the action's ExecuteAsync returns and hands it back on undo. A reversible filter is
 * undone by RevertFilter with no snapshot, and a non-reversible one by reloading the snapshot
 * taken before applying.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElveDex.Common.Exceptions;
using ElveDex.Common.Services.Undo;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using Xunit;

namespace ElveDex.Tests.FilterFactories
{
    /// <summary>
    /// ApplyFilterAction's own do/undo logic. The real factories need WPF bitmaps, which Mono
    /// lacks, so a recording factory and undo manager stand at the interfaces.
    /// </summary>
    public class ApplyFilterActionTests
    {
        /// <summary>
        /// For a non-reversible filter the joined log reads create;snapshot;apply;|;load snapshot,
        /// and the Replace below folds ;|; into |, giving the expected string; the marker splits
        /// what ApplyAsync logged from what undo logged.
        /// </summary>
        [Theory]
        [InlineData(false, "create;snapshot;apply|load snapshot")]
        [InlineData(true, "create;apply|revert")]
        public async Task Action_AppliesOnceAndUndoesByRevertOrRestore(bool reversible, string expected)
        {
            var factory = new RecordingFactory(reversible);
            var undoManager = new RecordingUndoManager();
            var parameters = new ElveDex.Imaging.Filtering.Wrappers.Parameters.GammaParameters();

            // The graphic context is null; the fake filter never uses it.
            await new ApplyFilterAction(null, undoManager, factory, parameters).ApplyAsync();
            factory.Log.Add("|");
            await undoManager.UndoAsync();

            Assert.Same(parameters, factory.Parameters);
            Assert.Equal(expected, string.Join(";", factory.Log).Replace(";|;", "|"));
            // The action's name is built from the factory's DisplayName, Recorded.
            Assert.StartsWith("Applying filter 'Recorded'", undoManager.Action.Name);
        }

        /// <summary>An undo context that does not match the factory's reversibility is refused.</summary>
        [Theory]
        [InlineData(true, "snapshot")]
        [InlineData(false, null)]
        public async Task Undo_RefusesMismatchedContext(bool reversible, object context)
        {
            var undoManager = new RecordingUndoManager();
            await new ApplyFilterAction(null, undoManager, new RecordingFactory(reversible)).ApplyAsync();

            // Calling the action's UndoAsync directly skips the stored context, so the reversible
            // filter gets a snapshot and the non-reversible one gets null, each the wrong kind for
            // its filter.
            await Assert.ThrowsAsync<ElveDexException>(() => undoManager.Action.UndoAsync(context));
        }

        /// <summary>
        /// Because CreateFilter returns the factory itself, one Log captures factory and filter
        /// calls in a single sequence, and the parameters it was given stay available for the
        /// identity check.
        /// </summary>
        private class RecordingFactory : IGraphicFilterFactory, IGraphicFilter
        {
            public RecordingFactory(bool reversible) { IsReversible = reversible; }
            public List<string> Log { get; } = new List<string>();
            public IGraphicParameters Parameters { get; private set; }
            public string DisplayName => "Recorded";
            public string CategoryName => "Test";
            public bool CanReportProgress => false;
            public bool IsParameterized => false;
            public bool IsReversible { get; }
            public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext) => throw new NotSupportedException();
            public IGraphicFilter CreateFilter(IGraphicParameters parameters) { Log.Add("create"); Parameters = parameters; return this; }
            /// <summary>
            /// The snapshot string comes back as the undo context and appears in the log as load
            /// snapshot.
            /// </summary>
            public object GetSerializableContext(IGraphicContext graphicContext) { Log.Add("snapshot"); return "snapshot"; }
            public void LoadGraphicContext(IGraphicContext graphicContext, object context) => Log.Add("load " + context);
            public Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress) { Log.Add("apply"); return Task.FromResult(0); }
            public Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress) { Log.Add("revert"); return Task.FromResult(0); }
        }

        /// <summary>Keeps the last action and the context its execution returned, as the undo
        /// manager does.</summary>
        private class RecordingUndoManager : IUndoManager
        {
            /// <summary>
            /// Whatever the action's ExecuteAsync returned; UndoAsync passes it back unchanged.
            /// </summary>
            private object undoContext;
            public IUndoableAction Action { get; private set; }
            public bool CanUndo => Action != null;
            public bool CanRedo => false;
            /// <summary>
            /// These events exist only to satisfy IUndoManager and are never raised.
            /// </summary>
            public event EventHandler Disposed;
            public event EventHandler BeforeUndo;
            public event EventHandler BeforeRedo;
            public event UndoManagerEventHandler ActionPerformed;
            public async Task ExecuteAsync(IUndoableAction action, object context) { Action = action; undoContext = await action.ExecuteAsync(context); }
            public Task UndoAsync() => Action.UndoAsync(undoContext);
            public Task RedoAsync() => throw new NotSupportedException();
            public Task ResetAsync() => throw new NotSupportedException();
            public void Dispose() { }
        }
    }
}
