/*
 * Base machinery for video preview editor tools: it turns mouse and keyboard input from an
 * IVideoPreviewEditorToolContext into gestures, each a stream of growing point lists.
 * GetInputPoints opens a gesture on a left press and tags later input as typed points.
 * AccumulatePoints and its three helpers fold those points into a FunctionalList whose Head is the
 * latest entry. GetAdornerPoints ties each gesture to an AdornerScope that lives as long as the
 * gesture, and GetFinalPoints keeps only gestures ending in a Commit. Derived tools also get
 * resource keys, logging, a Completed event and commitSubject.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using ElveDex.Common;
using ElveDex.Common.Functional;
using Catel.Logging;
using Catel.Services;

namespace ElveDex.Camera.UI.Tools
{
    public abstract class VideoPreviewEditorToolBase : IVideoPreviewEditorTool
    {
        protected readonly Lazy<ILog> log;

        protected VideoPreviewEditorToolBase()
        {
            // Deferred so the logger is created only on first use, for the runtime (derived) type
            // returned by GetType.
            log = new Lazy<ILog>(() => LogManager.GetLogger(GetType()));
        }

        public virtual string DisplayNameKey
        {
            get { return GetResourceKey("DisplayName"); }
        }

        public virtual string IconUriKey
        {
            get { return GetResourceKey("IconUri"); }
        }

        public virtual Uri IconUri
        {
            get { return null; }
        }

        public virtual Uri LargeIconUri
        {
            get { return null; }
        }

        public abstract IDisposable Attach(IVideoPreviewEditorToolContext context);

        /// <summary>
        /// Point kinds. Start, Fixed and Temp carry a mouse position; Break, Commit and Scale are
        /// markers whose Point is left at the default (0,0).
        /// </summary>
        protected enum PointType
        {
            None,
            Start,
            Fixed,
            Temp,
            Commit,
            Break,
            Scale
        }

        /// <summary>
        /// Equality requires both the position and the type to match, so a Start and a Fixed at the
        /// same spot are different values.
        /// </summary>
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
                return new PointInfo(new Point(), PointType.Scale);
            }
            public static PointInfo Commit()
            {
                return new PointInfo(new Point(), PointType.Commit);
            }
            public static PointInfo Break()
            {
                return new PointInfo(new Point(), PointType.Break);
            }

            public bool Equals(PointInfo other)
            {
                return Point == other.Point && Type == other.Type;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj is PointInfo && Equals((PointInfo)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Combines the point hash with the enum value; unchecked lets the
                    // multiplication wrap instead of throwing on overflow.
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
        /// Owns one adorner and the mouse capture for the length of a gesture; disposing it removes
        /// the adorner through the context's AdornerService and releases capture.
        /// </summary>
        protected class AdornerScope<T> : IDisposable where T : UIElement
        {
            private readonly IVideoPreviewEditorToolContext context;

            public AdornerScope(IVideoPreviewEditorToolContext context,
                                Func<IVideoPreviewEditorToolContext, T> adornerFactory = null,
                                IInputElement captureElement = null)
            {
                this.context = context;

                // Without a factory, T is built with its parameterless constructor, so T must have
                // one or creation throws.
                var factory = adornerFactory ?? (ctx => Activator.CreateInstance<T>());

                Adorner = factory(context);
                // Capture goes to the given element, or to the tool's input surface by default, so
                // drag events keep arriving while the pointer is outside.
                Mouse.Capture(captureElement ?? context.ToolInputSurface);
            }

            public T Adorner { get; private set; }

            #region IDisposable Members

            public void Dispose()
            {
                context.AdornerService.RemoveAdorner(Adorner);
                Mouse.Capture(null);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a gesture's current point list with the adorner that draws it.
        /// </summary>
        protected struct AdornerPointInfo<TAdorner>
            where TAdorner : UIElement
        {
            public readonly FunctionalList<PointInfo> Points;
            public readonly TAdorner Adorner;

            public AdornerPointInfo(FunctionalList<PointInfo> points, TAdorner adorner)
            {
                Points = points;
                Adorner = adorner;
            }
        }

        protected static AdornerScope<T> CreateAdornerScope<T>(IVideoPreviewEditorToolContext context,
                                                        Func<IVideoPreviewEditorToolContext, T> adornerFactory = null,
                                                        IInputElement captureElement = null)
            where T : UIElement
        {
            return new AdornerScope<T>(context, adornerFactory, captureElement);
        }

        protected static AdornerPointInfo<T> CreateAdornerPointInfo<T>(FunctionalList<PointInfo> points, T adorner)
            where T : UIElement
        {
            return new AdornerPointInfo<T>(points, adorner);
        }

        /// <summary>
        /// Returns one inner observable per gesture; each inner sequence emits the accumulated list
        /// after every input event and completes just after a Break or Commit.
        /// </summary>
        protected IObservable<IObservable<FunctionalList<PointInfo>>> GetInputPoints(
            IVideoPreviewEditorToolContext context,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null)
        {
            var input = context.GetInputEvents();

            var leftMouseDown = input.MouseDown.Where(e => e.ChangedButton == MouseButton.Left);

            // The optional mutate step runs on every accumulated list, after AccumulatePoints.
            mutate = mutate ?? (x => x);

            // Captured flag shared by the outer filter and the inner Finally: while a gesture is
            // open, further left presses do not open a new one, though they still reach the open
            // gesture as Start points.
            bool isToolActive = false;

            // Right press or Escape yields Break; Return or Space yields Commit, as does any value
            // pushed into commitSubject; a scale change yields Scale, which leaves the list
            // unchanged but re-emits it.
            return from args in leftMouseDown.Where(x => !isToolActive).Do(x => isToolActive = true)
                   let points = Observable.Merge(
                       leftMouseDown.Select(e => PointInfo.Start(context.GetMousePointScaled(e))),
                       input.MouseUp.Where(e => e.ChangedButton == MouseButton.Left).Select(e => PointInfo.Fixed(context.GetMousePointScaled(e))),
                       input.MouseMove.Select(e => PointInfo.Temp(context.GetMousePointScaled(e))),
                       Observable.Merge(input.MouseDown.Where(e =>
                           e.ChangedButton == MouseButton.Right).Cast<InputEventArgs>(),
                           input.KeyDown.Where(e => e.Key == Key.Escape)
                       ).Select(e => PointInfo.Break()),
                       input.KeyDown.Where(e => e.Key == Key.Return || e.Key == Key.Space).Select(e => PointInfo.Commit()),
                       Observable.FromEventPattern<EventHandler, EventArgs>(h => context.ScaleChanged += h,
                           h => context.ScaleChanged -= h).Select(e => PointInfo.Scale()),
                       commitSubject.Select(e => PointInfo.Commit())
                   ).StartWith(PointInfo.Start(context.GetMousePointScaled(args)))
                    .Scan(FunctionalList.Empty<PointInfo>(), AccumulatePoints).Select(mutate)
                   select points.TakeWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break && !(x.Head.Type == PointType.Commit)))
                                .Merge(points.SkipWhile(
                                    x => x.IsEmpty ||(x.Head.Type != PointType.Break && !(x.Head.Type == PointType.Commit))).Take(1))
                                .Finally(() => isToolActive = false);
        }

        /// <summary>
        /// Each mouse move opens a new inner sequence; with no Break source here, only a value from
        /// commitSubject ends one early.
        /// </summary>
        protected IObservable<IObservable<FunctionalList<PointInfo>>> GetMouseMovePoints(
            IVideoPreviewEditorToolContext context,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null)
        {
            var input = context.GetInputEvents();

            var mouseMove = input.MouseMove;

            mutate = mutate ?? (x => x);

            return from args in mouseMove
                   let points = Observable.Merge(
                       mouseMove.Select(e => PointInfo.Start(context.GetMousePointScaled(e))),
                       input.MouseMove.Select(e => PointInfo.Temp(context.GetMousePointScaled(e))),
                       Observable.FromEventPattern<EventHandler, EventArgs>(h => context.ScaleChanged += h,
                           h => context.ScaleChanged -= h).Select(e => PointInfo.Scale()),
                       commitSubject.Select(e => PointInfo.Commit())
                   ).StartWith(PointInfo.Start(context.GetMousePointScaled(args)))
                    .Scan(FunctionalList.Empty<PointInfo>(), AccumulatePoints).Select(mutate)
                   select points.TakeWhile(x => x.IsEmpty || (x.Head.Type != PointType.Break && !(x.Head.Type == PointType.Commit)))
                                .Merge(points.SkipWhile(
                                    x => x.IsEmpty || (x.Head.Type != PointType.Break && !(x.Head.Type == PointType.Commit))).Take(1))
                                .Finally(() => { });
        }

        /// <summary>
        /// An empty list accepts only Start, Break or Commit, so stray moves or releases before a
        /// press are dropped. None and Scale never change a non-empty list; Break and Commit are
        /// appended.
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
                case PointType.None:
                case PointType.Scale:
                    return list;
                default:
                    return list.Add(pointInfo);
            }
        }

        /// <summary>
        /// Example: with [Fixed(0,0), Temp(7,7)], a press at (7,7) replaces the Temp giving
        /// [Fixed(0,0), Start(7,7)]. After a Break or Commit the list restarts with just the new
        /// Start; a second Start in a row is ignored.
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
        /// A release turns the trailing Temp into a Fixed. On a Start at the same position (a click
        /// without drag) the Start becomes Fixed; a drag keeps the Start and appends the Fixed,
        /// e.g. [Start(7,7)] then release at (9,9) after a move gives [Start(7,7), Fixed(9,9)].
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
                    return pointInfo.Point != list.Head.Point ? list.Add(pointInfo) : list.ReplaceHead(pointInfo);
                default:
                    return list;
            }
        }

        /// <summary>
        /// Only the latest hover point is kept: a Temp after a Temp replaces it, so the list holds
        /// at most one trailing Temp.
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

        protected IObservable<AdornerPointInfo<T>> GetAdornerPoints<T>(
            IVideoPreviewEditorToolContext context,
            Func<IVideoPreviewEditorToolContext, T> adornerFactory = null,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null,
            IInputElement captureElement = null)
            where T : UIElement
        {
            // Using creates the AdornerScope when a gesture's inner sequence is subscribed and
            // disposes it when that sequence completes or Switch moves to the next gesture, so the
            // adorner and capture never outlive their gesture.
            return (from nested in GetInputPoints(context, mutate)
                    select Observable.Using(() => CreateAdornerScope(context, adornerFactory, captureElement),
                                            scope =>
                                            from points in nested
                                            select CreateAdornerPointInfo(points, scope.Adorner)))
                   .Switch()
                   .Where(data => data.Points.Count >= 2);
        }

        protected IObservable<FunctionalList<PointInfo>> GetFinalPoints(
            IVideoPreviewEditorToolContext context,
            Func<FunctionalList<PointInfo>, FunctionalList<PointInfo>> mutate = null)
        {
            // Switch follows the current gesture; the filter drops every intermediate list and any
            // gesture ended by Break, passing only the final committed list.
            return from nested in GetInputPoints(context, mutate).Switch()
                   where !nested.IsEmpty && nested.Head.Type == PointType.Commit
                   select nested;
        }

        protected void LogPoints(FunctionalList<PointInfo> list)
        {
            // Reversed because the Head is the newest entry, so the log reads from the first point
            // to the last.
            log.Value.Debug(string.Join(", ", list.Reverse().Select(FormatPointInfo)));
        }

        private static string FormatPointInfo(PointInfo pointInfo)
        {
            return string.Format("({0}: {1};{2})", pointInfo.Type, pointInfo.Point.X, pointInfo.Point.Y);
        }

        protected string GetUndoName(ILanguageService languageService)
        {
            return languageService.GetString(GetResourceKey("UndoName"));
        }

        /// <summary>
        /// Example: a tool type named Line (or a type nested inside Line) in assembly A, with key
        /// "DisplayName", gives "A:Tools:LineToolDisplayName". The assembly is the one holding this
        /// base class, not necessarily the derived tool's.
        /// </summary>
        protected string GetResourceKey(string key)
        {
            Type type = GetType();
            string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            string typeName = type.DeclaringType != null ? type.DeclaringType.Name : type.Name;
            string controlName = typeName;
            return string.Format("{0}:Tools:{1}Tool{2}", assemblyName, controlName, key);
        }

        public event EventHandler Completed;

        protected void OnCompleted()
        {
            // Copying the delegate first keeps a handler removed by another thread between the
            // null check and the call from causing a null reference.
            var handler = Completed;
            if (handler != null) handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Shared by all gestures of this tool instance; any value pushed into it appends a Commit
        /// to whichever gesture is open, ending it as if Return were pressed.
        /// </summary>
        protected Subject<bool> commitSubject = new Subject<bool>();
    }
}
