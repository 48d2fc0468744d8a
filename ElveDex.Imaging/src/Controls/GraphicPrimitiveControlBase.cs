/*
 * Draws one graphic primitive from a typed model and manages the selection adorners around it.
 * Dependency properties carry the model, the scale, the canvas size and the selection state. Most
 * are marked AffectsRender, so changing them schedules a redraw, and OnModelChanged and
 * OnModelPropertyChanged make the model's own PropertyChanged events do the same. Selection
 * changes flow from the property callbacks into AddOrRemoveAdorner, which gets adorners from the
 * overridable GetAdorners and registers them with the editor's adorner service, but only once
 * ImageEditorServices is set. While loaded, each instance listens for MoveFigureMessage through
 * Catel's message mediator and passes it to the overridable MoveFigure.
 */
namespace ElveDex.Imaging.Controls
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Messaging;
    using Common.Messages;
    using Models;
    using Services;
    using Point=System.Windows.Point;

    /// <summary>
    /// Static members, including the registered dependency properties and StrokeSensitivePen, exist
    /// once per closed generic type, so each TModel gets its own set.
    /// </summary>
    public abstract class GraphicPrimitiveControlBase<TModel> : FrameworkElement, IGraphicPrimitiveControl where TModel : GraphicPrimitiveModelBase
    {
        #region Constants

        /// <summary>
        /// Every stroke constant here is 1 except StrokeSensitiveThickness, which is 5 and sets the
        /// width of the transparent StrokeSensitivePen.
        /// </summary>
        public const double StrokeThickness = 1;
        public const double StrokePrimarySelectionThickness = 1;
        public const double StrokeSecondarySelectionThickness = 1;
        public const double StrokeSensitiveThickness = 5;

        #endregion Constants

        #region Data Members

        /// <summary>
        /// Follows CanvasWidth and CanvasHeight through their change callbacks, and its origin
        /// stays at 0,0. The callbacks fire only on a change, so the size stays 0 by 0 until each
        /// property is set to something other than its default of 1.0.
        /// </summary>
        public Rect canvasRect;

        /// <summary>
        /// Transparent and frozen in the static constructor, so it draws nothing visible, cannot be
        /// modified and is shared by every instance of the closed type.
        /// </summary>
        public static readonly Pen StrokeSensitivePen;
        public static readonly Color SelectedFigureColor = Colors.Yellow;
        public static readonly Color AdornerInfoColor = Colors.Yellow;
        public static readonly Color AdornerCenterColor = Color.FromArgb(128, 85, 85, 85);

        #endregion Data Members

        #region Dependency Properties

        /// <summary>
        /// AffectsRender redraws when the model object is replaced, and OnModelChanged moves the
        /// PropertyChanged subscription so that changes inside the same model also redraw.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model",
            typeof(TModel),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnModelChanged));

        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register(
            "ScaleX",
            typeof(double),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register(
            "ScaleY",
            typeof(double),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty IsScaleTextProperty = DependencyProperty.Register(
            "IsScaleText",
            typeof(bool),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageEditorServicesProperty = DependencyProperty.Register(
            "ImageEditorServices",
            typeof(IImageEditorServices),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new PropertyMetadata(null, OnImageEditorServiceChanged));

        /// <summary>
        /// Both selection properties call OnSelectionChanged on every change, including changes
        /// made by bindings that call SetValue without going through the CLR setters below.
        /// </summary>
        public static readonly DependencyProperty IsPrimarySelectionProperty = DependencyProperty.Register(
            "IsPrimarySelection",
            typeof(bool),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnSelectionChanged));

        public static readonly DependencyProperty IsSecondarySelectionProperty = DependencyProperty.Register(
            "IsSecondarySelection",
            typeof(bool),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnSelectionChanged));

        public static readonly DependencyProperty IsMovingProperty = DependencyProperty.Register(
            "IsMoving",
            typeof(bool),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty CanvasWidthProperty = DependencyProperty.Register(
            "CanvasWidth",
            typeof(double),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasWidthChanged));

        /// <summary>
        /// Copies the new value into canvasRect in one direction only: writing canvasRect directly
        /// does not update CanvasWidth.
        /// </summary>
        private static void OnCanvasWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphicPrimitiveControlBase<TModel> p = (GraphicPrimitiveControlBase<TModel>) d;
            p.canvasRect.Width = (double) e.NewValue;
        }

        public static readonly DependencyProperty CanvasHeightProperty = DependencyProperty.Register(
            "CanvasHeight",
            typeof(double),
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnCanvasHeightChanged));

        private static void OnCanvasHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphicPrimitiveControlBase<TModel> p = (GraphicPrimitiveControlBase<TModel>) d;
            p.canvasRect.Height = (double) e.NewValue;
        }

        /// <summary>
        /// Reuses MeasurementsRenderer's RenderSelection property instead of registering a new one;
        /// for this owner it defaults to true, and a change triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty RenderSelectionProperty = MeasurementsRenderer.RenderSelectionProperty.AddOwner(
            typeof(GraphicPrimitiveControlBase<TModel>),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// Resolved once in the constructor from Catel's default service locator and exposed
        /// read-only through LanguageService.
        /// </summary>
        protected ILanguageService languageService;

        public ILanguageService LanguageService
        {
            get { return languageService; }
        }

        public TModel Model
        {
            get { return (TModel) GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// The explicit implementation lets callers that hold only IGraphicPrimitiveControl read
        /// the model as its base type, and it is read-only there.
        /// </summary>
        GraphicPrimitiveModelBase IGraphicPrimitiveControl.Model
        {
            get { return (GraphicPrimitiveModelBase) GetValue(ModelProperty); }
        }

        public double ScaleX
        {
            get { return (double) GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double) GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        public bool IsScaleText
        {
            get { return (bool) GetValue(IsScaleTextProperty); }
            set { SetValue(IsScaleTextProperty, value); }
        }

        public bool IsMoving
        {
            get { return (bool) GetValue(IsMovingProperty); }
            set { SetValue(IsMovingProperty, value); }
        }

        /// <summary>
        /// Setting true through this setter clears IsSecondarySelection, which keeps the two flags
        /// exclusive; setting false leaves the other flag alone. Each SetValue raises
        /// OnSelectionChanged, so a switch from secondary to primary runs the adorner logic twice,
        /// first with both flags true and then with only the primary one set.
        /// </summary>
        public bool IsPrimarySelection
        {
            get { return (bool) GetValue(IsPrimarySelectionProperty); }
            set
            {
                SetValue(IsPrimarySelectionProperty, value);
                if (value) SetValue(IsSecondarySelectionProperty, false);
            }
        }

        public bool IsSecondarySelection
        {
            get { return (bool) GetValue(IsSecondarySelectionProperty); }
            set
            {
                SetValue(IsSecondarySelectionProperty, value);
                if (value) SetValue(IsPrimarySelectionProperty, false);
            }
        }

        /// <summary>
        /// True when either flag is set. Assigning true makes this a primary selection. Assigning
        /// false clears both flags directly, so whichever flag was set fires OnSelectionChanged and
        /// the adorners are removed.
        /// </summary>
        public bool IsSelected
        {
            get { return IsPrimarySelection || IsSecondarySelection; }
            set
            {
                if (value) IsPrimarySelection = true;
                else
                {
                    SetValue(IsPrimarySelectionProperty, false);
                    SetValue(IsSecondarySelectionProperty, false);
                }
            }
        }

        /// <summary>
        /// Returns Model.StrokeWidth in every selection state, because all the branches yield the
        /// same value.
        /// </summary>
        protected double AppropriateThickness
        {
            get
            {
                if (IsPrimarySelection) return Model.StrokeWidth;
                return IsSecondarySelection
                           ? Model.StrokeWidth
                           : Model.StrokeWidth;
            }
        }

        /// <summary>
        /// Returns StrokePrimarySelectionThickness, which is 1, whatever the selection state.
        /// </summary>
        protected double InfoStrokeAppropriateThickness
        {
            get
            {
                if (IsPrimarySelection) return StrokePrimarySelectionThickness;
                return IsSecondarySelection
                           ? StrokePrimarySelectionThickness
                           : StrokePrimarySelectionThickness;
            }
        }

        public double CanvasWidth
        {
            get { return (double) GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        public double CanvasHeight
        {
            get { return (double) GetValue(CanvasHeightProperty); }
            set { SetValue(CanvasHeightProperty, value); }
        }

        public IImageEditorServices ImageEditorServices
        {
            get { return (IImageEditorServices) GetValue(ImageEditorServicesProperty); }
            set { SetValue(ImageEditorServicesProperty, value); }
        }

        public bool RenderSelection
        {
            get { return (bool) GetValue(RenderSelectionProperty); }
            set { SetValue(RenderSelectionProperty, value); }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Runs once per closed generic type and builds the shared sensitive pen; freezing the pen
        /// makes it immutable and usable across threads.
        /// </summary>
        static GraphicPrimitiveControlBase()
        {
            StrokeSensitivePen = new Pen(Brushes.Transparent, StrokeSensitiveThickness);
            StrokeSensitivePen.Freeze();
        }

        /// <summary>
        /// Hooks Loaded and Unloaded so that the message registration follows the element's
        /// presence in the visual tree, not the object's lifetime.
        /// </summary>
        protected GraphicPrimitiveControlBase()
        {
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Registers MoveFigure for MoveFigureMessage. Loaded can fire again when the element is
        /// removed and then added back, and OnUnloaded clears the registration in between.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Default.ResolveType<IMessageMediator>().Register<MoveFigureMessage>(this, MoveFigure);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes every registration this instance holds with the mediator, whatever its tag.
            ServiceLocator.Default.ResolveType<IMessageMediator>().UnregisterRecipientAndIgnoreTags(this);
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to moves broadcast through the
        /// mediator.
        /// </summary>
        protected virtual void MoveFigure(MoveFigureMessage obj) { }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Measures text in the model's font family, weight, size and color without drawing it, so
        /// a caller can collect several pieces and draw them later. With center set, the point
        /// moves back by half the text's size: text 40 wide and 12 tall at (100, 50) starts at (80,
        /// 44).
        /// </summary>
        protected GraphicPrimitiveControlBase<TModel>.AccumulatedTextWithPoints GetAccumulatedTextWithPoints(string text, Point point, bool center = false)
        {
            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(
                    Model.FontFamily,
                    FontStyles.Normal,
                    Model.FontWeight,
                    FontStretches.Normal),
                    Model.FontSize,
                new SolidColorBrush(Model.Color));

            if (center)
                point = new Point(point.X - formattedText.Width / 2, point.Y - formattedText.Height / 2);
            return new AccumulatedTextWithPoints(formattedText, point);
        }

        /// <summary>
        /// Lays out text the same way as GetAccumulatedTextWithPoints but draws it at once, and
        /// returns the text's height so a caller can move the Y coordinate down to stack lines.
        /// </summary>
        protected double DrawText(DrawingContext drawingContext, string text, Point point, bool center = false)
        {
            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(
                    Model.FontFamily,
                    FontStyles.Normal,
                    Model.FontWeight,
                    FontStretches.Normal),
                    Model.FontSize,
                    new SolidColorBrush(Model.Color));

            if (center)
                point = new Point(point.X - formattedText.Width/2, point.Y - formattedText.Height/2);
            
            drawingContext.DrawText(formattedText, point);
            return formattedText.Height;
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old model to the new one so the old
        /// model no longer triggers redraws here. Either value may be null when a model is first
        /// set or is cleared.
        /// </summary>
        protected virtual void OnModelChanged(DependencyPropertyChangedEventArgs e)
        {
            TModel oldModel = e.OldValue as TModel;
            if (oldModel != null)
                ((ObservableObject) oldModel).PropertyChanged -= OnModelPropertyChanged;
            TModel newModel = e.NewValue as TModel;
            if (newModel != null)
                ((ObservableObject) newModel).PropertyChanged += OnModelPropertyChanged;
        }

        /// <summary>
        /// A change to any property of the model schedules a full redraw.
        /// </summary>
        protected virtual void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// Immutable pair of measured text and the top-left point to draw it at, as returned by
        /// GetAccumulatedTextWithPoints.
        /// </summary>
        public class AccumulatedTextWithPoints
        {
            #region Constructor

            public AccumulatedTextWithPoints(FormattedText text, Point point)
            {
                Text = text;
                StartPoint = point;
            }

            #endregion Constructor

            #region Properties

            public FormattedText Text { get; private set; }
            public Point StartPoint { get; private set; }

            #endregion Properties
        }

        /// <summary>
        /// Passes the static dependency property callback to the virtual instance method so
        /// subclasses can extend how a model switch is handled.
        /// </summary>
        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (GraphicPrimitiveControlBase<TModel>) d;
            p.OnModelChanged(e);
        }

        /// <summary>
        /// Acts only when the services go from null to a value, so a control that was selected
        /// before the services arrived gets its adorners at that point; replacing one non-null
        /// services object with another does nothing here.
        /// </summary>
        private static void OnImageEditorServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (GraphicPrimitiveControlBase<TModel>) d;
            if (p.ImageEditorServices != null && e.OldValue == null)
            {
                AddOrRemoveAdorner(p);
            }
        }

        /// <summary>
        /// Without the services there is nowhere to register adorners, so selection changes made
        /// before they are set are ignored until OnImageEditorServiceChanged catches up.
        /// </summary>
        private static void OnSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            var p = (GraphicPrimitiveControlBase<TModel>)d;
            if (p.ImageEditorServices == null) return;

            AddOrRemoveAdorner(p);
        }

        #endregion Methods

        private static void AddOrRemoveAdorner(GraphicPrimitiveControlBase<TModel> p)
        {
            p.AddOrRemoveAdorner();
        }

        /// <summary>
        /// Subclasses may override this to change when adorners appear; the base adds them for any
        /// selection and passes on whether the selection is primary.
        /// </summary>
        protected virtual void AddOrRemoveAdorner()
        {
            if (IsSelected)
            {
                AddAdorners(IsPrimarySelection);
            }
            else
            {
                RemoveAdorners();
            }
        }

        #region Adorners

        /// <summary>
        /// Builds and registers the adorners only on the first call after a removal, each at offset
        /// 0, 0. Later calls only update IsPrimary, so switching between primary and secondary
        /// reuses the same adorners. The base GetAdorners returns an empty collection, which still
        /// counts as built.
        /// </summary>
        private void AddAdorners(bool primary)
        {
            if (adorners == null)
            {
                adorners = GetAdorners();

                foreach (var adorner in adorners)
                {
                    adorner.IsPrimary = primary;
                    ImageEditorServices.AdornerServiceInstance.AddAdorner((FrameworkElement) adorner, 0, 0);
                }
            }
            else
            {
                foreach (var adorner  in adorners)
                {
                    adorner.IsPrimary = primary;
                }
            }
        }

        /// <summary>
        /// Unregisters each adorner from the service and drops the collection, so the next
        /// selection asks GetAdorners for a fresh set; with nothing built, the call only resets the
        /// field.
        /// </summary>
        private void RemoveAdorners()
        {
            if (adorners != null)
            {
                foreach (var adorner in adorners)
                {
                    ImageEditorServices.AdornerServiceInstance.RemoveAdorner((FrameworkElement) adorner);
                }
            }
            adorners = null;
        }

        /// <summary>
        /// Subclasses return the adorners for their figure; the base returns none.
        /// </summary>
        protected virtual ReadOnlyCollection<IAdorner> GetAdorners()
        {
            return new List<IAdorner>().AsReadOnly();
        }

        /// <summary>
        /// Null until AddAdorners builds the set and again after RemoveAdorners; while it is
        /// non-null, these are the adorners registered with the service.
        /// </summary>
        private ReadOnlyCollection<IAdorner> adorners;

        /// <summary>
        /// Asks each registered adorner to reposition itself; does nothing while no adorners are
        /// registered.
        /// </summary>
        public void MoveAdorners()
        {
            if (adorners != null)
            {
                foreach (var adorner in adorners)
                {
                    adorner.Move();
                }
            }
        }
        #endregion Adorners
    }
}
