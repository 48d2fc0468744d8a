/*
 * Base for image editor tools. It turns raw mouse, keyboard and zoom input into a stream of
 * gestures, and each gesture is a stream of immutable point lists whose Head is the most recent
 * point. GetInputPoints starts a gesture on a left press when none is running and merges every
 * input source into one sequence. That sequence is folded through AccumulatePoints and ends after
 * the first list headed by Break or Commit. GetAdornerPoints ties an adorner and mouse capture to
 * each gesture's lifetime, and GetFinalPoints keeps only committed lists. The shared commitSubject
 * lets subclasses force a commit, AddGraphicPrimitive stores results in the model, and cursors are
 * cached statically across tools.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Catel.IoC;
using Catel.Logging;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Functional;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.Tools;
using ElveDex.Imaging.FileFormats;
using ElveDex.Imaging.Models;
using Application = System.Windows.Application;

namespace ElveDex.Imaging.Tools
{
    public abstract class ImageEditorToolBase : IImageEditorTool
    {
        /// <summary>
        /// Lazy, so GetType() resolves to the concrete subclass and the logger is only created on
        /// first use.
        /// </summary>
        protected readonly Lazy<ILog> log;

        /// <summary>
        /// Each OnNext becomes a Commit point in the running gesture, ending it the same way Enter
        /// or Space does. The field is read when a gesture starts, so replacing it affects only
        /// later gestures.
        /// </summary>
        protected Subject<bool> commitSubject = new Subject<bool>();

        protected ImageEditorToolBase()
        {
            log = new Lazy<ILog>(() => LogManager.GetLogger(GetType()));
        }

        #region Nested types

        /// <summary>
        /// Start, Fixed and Temp carry positions. Commit and Break are terminal markers with a
        /// default point. Scale only signals a zoom change and never enters a list.
        /// </summary>
        protected enum PointType
        {
            None,
            Start,
            Fixed,
            Temp,
            Commit,
            Break,
            Scale,
        }

        protected struct PointInfo : IEquatable<PointInfo>
        {
            public readonly Point Point;
            public readonly PointType Type;

            public PointInfo(Point point, PointType type)
            {
                Point = point;
                Type = type;
            }

            public static PointInfo Start(Point point)
            {
                return new PointInfo(point, PointType.Start);
            }

            public static PointInfo Fixed(Point point)
            {
                return new PointInfo(point, PointType.Fixed);
            }

            public static PointInfo Temp(Point point)
            {
                return new PointInfo(point, PointType.Temp);
            }

            public static PointInfo Scale()
            {
                return new PointInfo(default(Point), PointType.Scale);
            }

            public static PointInfo Commit()
            {
                return new PointInfo(default(Point), PointType.Commit);
            }

            public static PointInfo Break()
            {
                return new PointInfo(default(Point), PointType.Break);
            }

            public bool Equals(PointInfo other)
            {
                return Point == other.Point && Type == other.Type;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                return (obj is PointInfo) && Equals((PointInfo)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiplying by 397 and XORing with the enum value mixes both fields;
                    // unchecked lets the product wrap instead of throwing.
                    return (Point.GetHashCode() * 397) ^ (int)Type;
                }
            }

            public static bool operator ==(PointInfo left, PointInfo right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(PointInfo left, PointInfo right)
            {
                return !left.Equals(right);
            }
        }

        /// <summary>
        /// The constructor builds the adorner and takes mouse capture; Dispose removes the adorner
        /// through AdornerService and releases the capture. The default factory needs a public
        /// parameterless constructor on T.
        /// </summary>
        protected class AdornerScope<T> : IDisposable where T : UIElement
        {
            private readonly IImageEditorToolContext context;

            public AdornerScope(
                IImageEditorToolContext context,
                Func<IImageEditorToolContext, T> adornerFactory = null,
                IInputElement captureElement = null)
            {
                this.context = context;
                adornerFactory = adornerFactory ?? (ctx => Activator.CreateInstance<T>());
                Adorner = adornerFactory(context);
                // Capture defaults to the tool input surface, so moves and releases outside it
                // still reach the gesture.
                Mouse.Capture(captureElement ?? context.ToolInputSurface);
            }

            public T Adorner { get; private set; }

            public void Dispose()
            {
                context.AdornerService.RemoveAdorner(Adorner);
                // Capture(null) releases capture from whichever element currently holds it.
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Pairs one snapshot of a gesture's points with the adorner created for that gesture.
        /// </summary>
        protected struct AdornerPointInfo<TAdorner> where TAdorner : UIElement
        {
            public readonly FunctionalList<PointInfo> Points;
            public readonly TAdorner Adorner;

            public AdornerPointInfo(FunctionalList<PointInfo> points, TAdorner adorner)
            {
                Points = points;
                Adorner = adorner;
            }
        }

        #endregion

        #region IImageEditorTool implementation

        /// <summary>
        /// DeclaringType maps a nested type to its outer tool class. GetExecutingAssembly names the
        /// assembly holding this base class, not the subclass's assembly. For a tool class LineTool
        /// the key is "{assembly}:Tools:LineToolToolDisplayName".
        /// </summary>
        public virtual string DisplayNameKey
        {
            get
            {
                var type = GetType();
                string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                string typeName = (type.DeclaringType ?? type).Name;
                return $"{assemblyName}:Tools:{typeName}ToolDisplayName";
            }
        }

        public virtual string IconUriKey
        {
            get
            {
                var type = GetType();
                string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                string typeName = (type.DeclaringType ?? type).Name;
                return $"{assemblyName}:Tools:{typeName}ToolIconUri";
            }
        }

        /// <summary>
        /// Null by default; subclasses override to supply an icon.
        /// </summary>
        public virtual Uri IconUri
        {
            get { return null; }
        }

        public virtual Uri LargeIconUri
        {
            get { return null; }
        }

        public abstract IDisposable Attach(IImageEditorToolContext context);

        #endregion

        #region Util methods

        protected static AdornerScope<T> CreateAdornerScope<T>(
            IImageEditorToolContext context,
            Func<IImageEditorToolContext, T> adornerFactory = null,
            IInputElement captureElement = null
        ) where T : UIElement
        {
            return new AdornerScope<T>(context, adornerFactory, captureElement);
        }

        protected static AdornerPointInfo<T> CreateAdornerPointInfo<T>(FunctionalList<PointInfo> points, T adorner)
            where T : UIElement
        {
            return new AdornerPointInfo<T>(points, adorner);
        }

        /// <summary>
        /// The outer observable emits one inner observable per gesture. isToolActive is captured
        /// once per call, so gestures from one call never overlap while gestures from separate
        /// calls run independently.
        /// </summary>
        protected IObservable<IObservable<FunctionalList<PointInfo>>> GetInputPoints(
            IImageEditorToolContext context,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null,
            bool isFinalPoints = true)
        {
            bool isToolActive = false;
            var input = context.GetInputEvents();
            var leftMouseDown = input.MouseDown.Where(e => e.ChangedButton == MouseButton.Left);
            mutate = mutate ?? (x => x);

            // Only the press that opens a gesture passes here; later left presses are blocked from
            // the outer stream but still reach the running gesture as Start points through
            // leftMouseDownPoints.
            IObservable<MouseButtonEventArgs> exprStart = leftMouseDown.Where(x => !isToolActive)
                .Do(x => isToolActive = true);
            return exprStart.Select(args =>
            {
                // The inner subscriptions are made after the opening press has fired, so that
                // press is injected with StartWith below instead.
                var leftMouseDownPoints = leftMouseDown.Select(e => PointInfo.Start(context.GetMousePointScaled(e)));
                var mouseUpPoints = input.MouseUp.Where(e => e.ChangedButton == MouseButton.Left)
                    .Select(e => PointInfo.Fixed(context.GetMousePointScaled(e)));
                var mouseMove = input.MouseMove
                    .Select(e => PointInfo.Temp(context.GetMousePointScaled(e)));
                var rightButtonUp = input.PreviewMouseRightButtonUp.Select(e =>
                {
                    // Marked handled only for final-point gestures; adorner gestures pass false,
                    // so the right-button release still reaches other handlers.
                    e.Handled = isFinalPoints;
                    return PointInfo.Break();
                });
                var escapeDown = input.KeyDown.Where(e => e.Key == Key.Escape).Select(e => PointInfo.Break());
                var replaceDown = input.KeyDown.Where(e => e.Key == Key.Return || e.Key == Key.Space)
                    .Select(e => PointInfo.Commit());
                // Scale points leave the list unchanged, but Scan still emits the list again, so
                // subscribers can redraw at the new zoom.
                var scaleUpPoints = Observable.FromEventPattern(
                    (EventHandler h) => context.ScaleChanged += h,
                    (EventHandler h) => context.ScaleChanged -= h)
                    .Select(e => PointInfo.Scale());
                var commitPoints = commitSubject.Select(e => PointInfo.Commit());
                // Example: Start(1,1), Temp(5,5), Fixed(5,5) and Enter yield [S], [T,S], [F,S] and
                // [C,F,S], with the newest point first.
                var result =
                    leftMouseDownPoints
                        .Merge(mouseUpPoints)
                        .Merge(mouseMove)
                        .Merge(rightButtonUp)
                        .Merge(escapeDown)
                        .Merge(replaceDown)
                        .Merge(scaleUpPoints)
                        .Merge(commitPoints)
                        .StartWith(PointInfo.Start(context.GetMousePointScaled(args)))
                        .Scan(
                            FunctionalList.Empty<PointInfo>(),
                            AccumulatePoints)
                        .Select(mutate);
                // resultEnds skips every list until the first one headed by Break or Commit and
                // takes only that list. resultMiddle emits the lists before it. Together they
                // yield the whole gesture including its terminal list, then complete. Each
                // subscribes to result separately with its own Scan state.
                var resultEnds = result.SkipWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break &&
                                                                     x.Head.Type != PointType.Commit)).Take(1);
                var resultMiddle = result.TakeWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break &&
                                                                       x.Head.Type != PointType.Commit));
                // Runs on completion or unsubscription, which lets the next left press start a new
                // gesture.
                return resultMiddle.Merge(resultEnds).Finally(() => isToolActive = false);
            });
        }

        /// <summary>
        /// Starts a new inner stream on every mouse move, with no active flag. No Break source
        /// exists, so an inner stream ends only through commitSubject or when the caller switches
        /// away.
        /// </summary>
        protected IObservable<IObservable<FunctionalList<PointInfo>>> GetMouseMovePoints(
            IImageEditorToolContext context, Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null)
        {
            var input = context.GetInputEvents();
            var mouseMove = input.MouseMove;
            mutate = mutate ?? (x => x);

            return mouseMove.Select(args =>
            {
                // Each move yields both a Start point and a Temp point, from the same MouseMove
                // events.
                var mouseMoveStartPoints = mouseMove
                    .Select(e => PointInfo.Start(context.GetMousePointScaled(e)));
                var mouseMovePoints = input.MouseMove
                    .Select(e => PointInfo.Temp(context.GetMousePointScaled(e)));
                var scaleUpPoints = Observable.FromEventPattern(
                    (EventHandler h) => context.ScaleChanged += h,
                    (EventHandler h) => context.ScaleChanged -= h)
                    .Select(e => PointInfo.Scale());
                var commitPoints = commitSubject.Select(e => PointInfo.Commit());
                var result =
                    mouseMoveStartPoints
                        .Merge(mouseMovePoints)
                        .Merge(scaleUpPoints)
                        .Merge(commitPoints)
                        .StartWith(PointInfo.Start(context.GetMousePointScaled(args)))
                        .Scan(
                            FunctionalList.Empty<PointInfo>(),
                            AccumulatePoints)
                        .Select(mutate);
                var resultEnds = result.SkipWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break &&
                                                                     x.Head.Type != PointType.Commit)).Take(1);
                var resultMiddle = result.TakeWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break &&
                                                                       x.Head.Type != PointType.Commit));
                return resultMiddle.Merge(resultEnds).Finally(() => { });
            });
        }

        /// <summary>
        /// Passes false so right-clicks stay unhandled. Observable.Using creates the scope when a
        /// gesture is subscribed and disposes it when the gesture completes or Switch moves to the
        /// next one. The Count filter drops the initial single-point list.
        /// </summary>
        protected IObservable<AdornerPointInfo<T>> GetAdornerPoints<T>(
            IImageEditorToolContext context,
            Func<IImageEditorToolContext, T> adornerFactory = null,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null,
            IInputElement captureElement = null)
            where T : UIElement
        {
            return GetInputPoints(context, mutate, false)
                .Select(nested => Observable.Using(
                    () => CreateAdornerScope(context, adornerFactory, captureElement),
                    scope => nested.Select(points => CreateAdornerPointInfo(points, scope.Adorner))))
                .Switch()
                .Where(data => data.Points.Count >= 2);
        }

        /// <summary>
        /// Only lists headed by Commit pass, so a gesture ended by Escape or a right-click emits
        /// nothing.
        /// </summary>
        protected IObservable<FunctionalList<PointInfo>> GetFinalPoints(
            IImageEditorToolContext context, Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null)
        {
            return GetInputPoints(context, mutate)
                .Switch()
                .Where(x => !x.IsEmpty && x.Head.Type == PointType.Commit);
        }

        protected void LogPoints(FunctionalList<PointInfo> list)
        {
            // Reversed so the log reads oldest point first, each formatted as "(Type: X;Y)".
            log.Value.Debug(string.Join(", ", list.Reverse().Select(FormatPointInfo)));
        }

        private static string FormatPointInfo(PointInfo pointInfo)
        {
            return string.Format("({0}: {1};{2})", pointInfo.Type, pointInfo.Point.X, pointInfo.Point.Y);
        }

        /// <summary>
        /// The Scan seed is empty, and only Start, Break or Commit may open a list; a Temp or Fixed
        /// point arriving first is dropped.
        /// </summary>
        private FunctionalList<PointInfo> AccumulatePoints(FunctionalList<PointInfo> list, PointInfo pointInfo)
        {
            if (list.IsEmpty)
            {
                if (!pointInfo.Type.In(PointType.Start, PointType.Break, PointType.Commit))
                {
                    return list;
                }

                return list.Add(pointInfo);
            }

            switch (pointInfo.Type)
            {
                case PointType.Start:
                    return AddStartPoint(list, pointInfo);
                case PointType.Fixed:
                    return AddFixedPoint(list, pointInfo);
                case PointType.Temp:
                    return AddTempPoint(list, pointInfo);
                // None and Scale return the same list, so Scan re-emits it unchanged.
                case PointType.None:
                case PointType.Scale:
                    return list;
                // Commit and Break are appended to whatever is there, making them the Head that
                // ends the gesture.
                default:
                    return list.Add(pointInfo);
            }
        }

        /// <summary>
        /// A press over a Temp preview turns that preview into a real vertex. After Fixed it adds a
        /// vertex, and after Commit or Break it starts a fresh one-point list. A second Start
        /// directly after Start is ignored.
        /// </summary>
        private FunctionalList<PointInfo> AddStartPoint(FunctionalList<PointInfo> list, PointInfo pointInfo)
        {
            switch (list.Head.Type)
            {
                case PointType.Temp:
                    return list.ReplaceHead(pointInfo);
                case PointType.Fixed:
                    return list.Add(pointInfo);
                case PointType.Commit:
                case PointType.Break:
                    return FunctionalList.Create(pointInfo);
                default:
                    return list;
            }
        }

        /// <summary>
        /// A release over a Temp preview fixes it in place. A release at the press position
        /// replaces Start, so a click gives one vertex: Start(2,3) then Fixed(2,3) yields [F(2,3)].
        /// A drag keeps both: Fixed(4,3) yields [F(4,3), S(2,3)]. A release after Commit or Break
        /// is ignored.
        /// </summary>
        private FunctionalList<PointInfo> AddFixedPoint(FunctionalList<PointInfo> list, PointInfo pointInfo)
        {
            switch (list.Head.Type)
            {
                case PointType.Temp:
                    return list.ReplaceHead(pointInfo);
                case PointType.Fixed:
                    return list.Add(pointInfo);
                case PointType.Start:
                    if (pointInfo.Point == list.Head.Point)
                    {
                        return list.ReplaceHead(pointInfo);
                    }
                    else
                    {
                        return list.Add(pointInfo);
                    }
                default:
                    return list;
            }
        }

        /// <summary>
        /// Only the latest Temp is kept, so moving the mouse updates a single preview point instead
        /// of growing the list.
        /// </summary>
        private FunctionalList<PointInfo> AddTempPoint(FunctionalList<PointInfo> list, PointInfo pointInfo)
        {
            switch (list.Head.Type)
            {
                case PointType.Temp:
                    return list.ReplaceHead(pointInfo);
                case PointType.Start:
                case PointType.Fixed:
                    return list.Add(pointInfo);
                default:
                    return list;
            }
        }

        protected string GetUndoName(ILanguageService languageService)
        {
            var type = GetType();
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            string typeName = (type.DeclaringType ?? type).Name;
            string resourceName = $"{assemblyName}:Tools:{typeName}ToolUndoName";
            // Uses the same key scheme as DisplayNameKey with the ToolUndoName suffix.
            return languageService.GetString(resourceName);
        }

        #endregion

        /// <summary>
        /// With undo enabled, the do action clears primary and secondary selection on every
        /// measurement, then adds the model; the undo action only removes the model again. Without
        /// undo, the add is queued on the current synchronization context, so this must be called
        /// from a thread that has one, such as the UI thread, or FromCurrentSynchronizationContext
        /// throws.
        /// </summary>
        protected async Task AddGraphicPrimitive(IImageEditorToolContext context, GraphicPrimitiveModelBase model,
            bool undoManagerEnabled = true)
        {
            if (undoManagerEnabled)
            {
                await context.UndoManager.ExecuteAsync(
                    GetUndoName(context.LanguageService),
                    ctx =>
                    {
                        context.Model.Measurements.ForEach(x => x.IsPrimarySelection = false);
                        context.Model.Measurements.ForEach(x => x.IsSecondarySelection = false);
                        context.Model.Measurements.Add(model);
                        return null;
                    },
                    ctx => context.Model.Measurements.Remove(model));
            }
            else
            {
                await Task.Factory.StartNew(
                    () => context.Model.Measurements.Add(model),
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public event EventHandler Completed;

        protected void OnCompleted()
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            var handler = Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region Custom cursors

        /// <summary>
        /// Keyed by resource path and shared by every tool instance, so each cursor file is loaded
        /// once. Under a race GetOrAdd may run the loader twice, but only one result is stored.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Cursor> CustomCursors = new ConcurrentDictionary<string, Cursor>();

        internal static Cursor GetCustomCursor(string path)
        {
            return CustomCursors.GetOrAdd(path, LoadCustomCursor);
        }

        private static Cursor LoadCustomCursor(string path)
        {
            // The path must be an absolute URI, or the Uri constructor throws.
            var uri = new Uri(path, UriKind.Absolute);
            var sri = Application.GetResourceStream(uri);
            // A missing resource gives Cursors.None, which is cached as well, so the lookup is not
            // retried.
            if (sri != null)
            {
                // The resource stream is disposed as soon as the cursor has been constructed from
                // it.
                using (var cursorStream = sri.Stream)
                {
                    return new Cursor(cursorStream);
                }
            }
            else
            {
                return Cursors.None;
            }
        }

        #endregion
    }
}
