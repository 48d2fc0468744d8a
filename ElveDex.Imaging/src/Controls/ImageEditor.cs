/*
 * Hosts an image with a layer of graphic primitives (measurements), an overlay canvas for
 * adorners, and interchangeable tools, and adds zoom, calibration readouts and clipboard, hide and
 * delete commands. OnApplyTemplate looks up the named template parts, and most methods rely on
 * those fields, so the template must be applied before selection queries, mouse handling or
 * adorner calls run. A selected tool is attached to a shared ToolContext and returns a disposable;
 * it is detached when the tool changes or the control unloads, and attached again on load.
 * Image.Measurements is followed through a binding proxy so that collection changes hook listeners
 * and remove stale adorners. Selection is found by walking the visual tree of the primitives
 * layer, and every editing command sends a do step and an undo step through UndoManager.
 */
namespace ElveDex.Imaging.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;
	using System.Reflection;
	using System.Reactive;
	using System.Reactive.Disposables;
	using System.Reactive.Linq;
	using System.Reactive.Subjects;
	using System.Runtime.InteropServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
    using Catel;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
	using Common;
	using Common.Commands;
	using Common.Enums;
	using Common.Messages;
	using Common.Models;
	using Common.Services;
	using Common.Services.Undo;
	using Common.Tools;
	using Enums;
	using Models;
	using Services;
	using Tools;
	using System.Threading.Tasks;
	using Microsoft.Runtime.CompilerServices;

	/// <summary>
	/// These attributes declare the parts the control template must provide. OnApplyTemplate looks
	/// each one up by the same constant name and casts it directly, so a part of another type
	/// throws InvalidCastException, while a missing part simply leaves its field null.
	/// </summary>
	[TemplatePart(Name = PartScrollViewer,      Type = typeof(ScrollViewer))]
	[TemplatePart(Name = PartAdornerLayer,      Type = typeof(Canvas))]
	[TemplatePart(Name = PartToolInputSurface,  Type = typeof(FrameworkElement))]
	[TemplatePart(Name = PartSelectionSurface,  Type = typeof(FrameworkElement))]
	[TemplatePart(Name = PartMeasurementLayer,  Type = typeof(ItemsControl))]
	[TemplatePart(Name = PartRootContentContainer, Type = typeof(FrameworkElement))]
    public class ImageEditor : Control, System.ComponentModel.INotifyPropertyChanged, IImageEditorServices
    {
		/// <summary>
		/// The part names are shared by the TemplatePart attributes and by OnApplyTemplate. The
		/// theme template has to use exactly these names, or the matching fields stay null.
		/// </summary>
		public const string PartScrollViewer				= "PART_ScrollViewer";
		public const string PartAdornerLayer				= "PART_AdornerLayer";

		public const string PartToolInputSurface			= "PART_ToolInputSurface";
		public const string PartSelectionSurface			= "PART_SelectionSurface";

		public const string PartMeasurementLayer			= "PART_MeasurementLayer";
		public const string PartRootContentContainer		= "PART_RootContentContainer";


        /// <summary>Инструмент для панорамирования</summary>
        public static readonly ITool<IImageEditorToolContext> HandTool = new HandToolImpl();

        /// <summary>Цвет обводки по умолчанию</summary>
        private static readonly Color BluePantoneColor = Color.FromRgb(0, 39, 118);


        /// <summary>Внутренний класс</summary>
        private class AdornerService : IAdornerService
        {
            /// <summary>
            /// Both methods work on editor.adornerLayer, which is assigned only in OnApplyTemplate,
            /// so adorners can be added or removed only after the template is applied.
            /// </summary>
            private readonly ImageEditor editor;


            public AdornerService(ImageEditor editor)
            {
                this.editor = editor;
            }
            

            /// <summary>Добавление элемента в оверлей</summary>
            /// <param name="adorner">Элемент</param>
            /// <param name="left">Левый отступ</param>
            /// <param name="top">Верхний отступ</param>
            public void AddAdorner(UIElement adorner, double left, double top)
            {
                // The position is set on every call, even when the element is already in the
                // layer. Calling AddAdorner again for the same element therefore moves it instead
                // of adding it a second time.
                Canvas.SetLeft(adorner, left);
                Canvas.SetTop(adorner, top);

                // The Contains check keeps an element from being added twice. WPF throws when an
                // element that already has a visual parent is added to a panel again.
                if (!this.editor.adornerLayer.Children.Contains(adorner))
                {
                    this.editor.adornerLayer.Children.Add(adorner);
                }
            }


            /// <summary>Удаление элемента из оверлея</summary>
            /// <param name="adorner">Элемент</param>
            public void RemoveAdorner(UIElement adorner)
            {
                // This undoes AddAdorner. The Canvas.Left and Canvas.Top values set earlier stay
                // on the element, so re-adding it without new offsets would reuse them.
                this.editor.adornerLayer.Children.Remove(adorner);
            }
        }



        /// <summary>Инструмент для панорамирования</summary>
        private class HandToolImpl : ImageEditorToolBase
        {
            /// <summary>
            /// Attaching turns panning on through the context. The returned disposable turns it off
            /// again, and the editor disposes it in OnSelectedToolChanged and OnUnloaded.
            /// </summary>
            public override IDisposable Attach(IImageEditorToolContext context)
            {
                context.IsPanningEnabled = true;

                return Disposable.Create(() => context.IsPanningEnabled = false);
            }
        }


        /// <summary>Контекст формат-кисти</summary>
        private class FormatPainterStruct
        {
            /// <summary>Color</summary>
            public Color Color { get; private set; }

            /// <summary>FontFamily</summary>
            public FontFamily FontFamily { get; private set; }


            /// <summary>FontSize</summary>
            public double FontSize { get; private set; }

            /// <summary>FontWeight</summary>
            public FontWeight FontWeight { get; private set; }


            /// <summary>Инициализация объекта</summary>
            public FormatPainterStruct(Color color, FontFamily fontFamily, double fontSize, FontWeight fontWeight)
            {
                // ApplyFormatPainter captures these four values for each primitive before it
                // overwrites them, and the undo step reads them back by primitive id.
                this.Color = color;
                this.FontFamily = fontFamily;

                this.FontSize = fontSize;
                this.FontWeight = fontWeight;
            }
        }

        
        /// <summary>Событие вызывается при изменении цвета обводки</summary>
        private static void OnStrokeColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            ((ImageEditor)d).OnStrokeColorChanged(e);
		}



		/// <summary>Событие вызывается при изменении цвета обводки</summary>
		private void OnStrokeColorChanged(DependencyPropertyChangedEventArgs e)
		{
			// A null new value leaves the selection untouched. The callback runs only when the
			// value actually changes, so picking the colour that is already current does not
			// recolour a newly selected primitive.
			if (e.NewValue == null)
			{
				return;
            }

            // The new colour is written straight onto each selected model found in the visual
            // tree. The change does not go through UndoManager.
            foreach (var primitive in this.GetSelectedPrimitivesModels().GraphicPrimitives)
            {
                primitive.Color = (Color) e.NewValue;
            }
		}



		/// <summary>Событие вызывается при изменении толщины линии обводки</summary>
		private static void OnStrokeWidthChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((ImageEditor)d).OnStrokeWidthChanged(e);
		}



		/// <summary>Событие вызывается при изменении толщины линии обводки</summary>
		private void OnStrokeWidthChanged(DependencyPropertyChangedEventArgs e)
		{
            // A null new value is ignored. As with the colour, setting the same width again does
            // not reach this code, because the property system does not report an unchanged value.
            if (e.NewValue == null)
            {
                return;
            }

            // Each selected model found by walking the primitives layer gets the new width
            // directly, without an undo entry.
            foreach (var primitive in this.GetSelectedPrimitivesModels().GraphicPrimitives)
            {
                primitive.StrokeWidth = (double) e.NewValue;
            }
		}


        /// <summary>Основной выделенный примитив для формат-кисти</summary>
        private IGraphicPrimitiveControl primarySelectedMeasurement;

        /// <summary>Context menu</summary>
        private readonly ContextMenu contextMenuImageEditor = null;
        /// <summary>Context menu</summary>
        private readonly ContextMenu contextMenuMeasurements = null;

        /// <summary>Пункт менюEditAnnotations</summary>
        private readonly MenuItem menuItemEditAnnotations = null;


		/// <summary>Scale property</summary>
		public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
			"Scale",
			typeof (double),
			typeof (ImageEditor),
			new PropertyMetadata(1.0, OnScaleChanged, CoerceScale));
        

		/// <summary>Image property</summary>
		public static readonly DependencyProperty ImageProperty
			= DependencyProperty.Register(
				"Image",
				typeof (ImageModel),
				typeof (ImageEditor),
				new PropertyMetadata(null, OnImageChanged));


		/// <summary>Selected tool</summary>
		public static readonly DependencyProperty SelectedToolProperty
			= DependencyProperty.Register(
				"SelectedTool",
				typeof (ITool<IImageEditorToolContext>),
				typeof (ImageEditor),
				new PropertyMetadata(null, OnSelectedToolChanged));


		/// <summary>IsToolInputSurfaceActive property</summary>
		public static readonly DependencyProperty IsToolInputSurfaceActiveProperty
			= DependencyProperty.Register(
				"IsToolInputSurfaceActive",
				typeof (bool),
				typeof (ImageEditor),
				new PropertyMetadata(false));


		/// <summary>IsSelectionSurfaceActive property</summary>
		public static readonly DependencyProperty IsSelectionSurfaceActiveProperty
			= DependencyProperty.Register(
				"IsSelectionSurfaceActive",
				typeof (bool),
				typeof (ImageEditor),
				new PropertyMetadata(false));


        /// <summary>IsGrayscale</summary>
        public static readonly DependencyProperty IsGrayscaleProperty = DependencyProperty.Register(
            "IsGrayscale",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(false));



        /// <summary>Формат данных графических примитивов в буфере обмена</summary>
        private static readonly String ClipboarDataFormat = "ElveDex.Primitives";
        
		/// <summary>Горизонтальный масштаб открытого изображения</summary>
		#pragma warning disable 0169
		private static readonly DependencyPropertyKey
			EffectiveScaleXPropertyKey = DependencyProperty.RegisterReadOnly(
				"EffectiveScaleX",
				typeof (double),
				typeof (ImageEditor),
				new PropertyMetadata(1.0));

		/// <summary>EffectiveScaleX property</summary>
		public static readonly DependencyProperty EffectiveScaleXProperty
			= EffectiveScaleXPropertyKey.DependencyProperty;


		/// <summary>Horizontal scale</summary>
		public double EffectiveScaleX
		{
			// EffectiveScaleX mirrors Scale. It is written only in OnScaleChanged through the
			// private key, so outside code can read it but not set it. ToolContext watches it to
			// raise ScaleChanged and divides mouse points by it.
			get { return (double) this.GetValue(EffectiveScaleXProperty); }
			private set { this.SetValue(EffectiveScaleXPropertyKey, value); }
		}




		/// <summary>Вертикальный масштаб открытого изображения</summary>
		private static readonly DependencyPropertyKey
			EffectiveScaleYPropertyKey = DependencyProperty.RegisterReadOnly(
				"EffectiveScaleY",
				typeof (double),
				typeof (ImageEditor),
				new PropertyMetadata(1.0));

		/// <summary>EffectiveScaleY property</summary>
		public static readonly DependencyProperty EffectiveScaleYProperty
			= EffectiveScaleYPropertyKey.DependencyProperty;
		#pragma warning restore 0169

        /// <summary>Vertical scale</summary>
        public double EffectiveScaleY
		{
			// EffectiveScaleY is always set together with EffectiveScaleX from the same Scale
			// value, so it equals ScaleX after every scale change. Paste divides the mouse-up Y
			// coordinate by it.
			get { return (double) this.GetValue(EffectiveScaleYProperty); }
			private set { this.SetValue(EffectiveScaleYPropertyKey, value); }
		}



		/// <summary>StrokeColor property</summary>
		public static readonly DependencyProperty StrokeColorProperty
			= DependencyProperty.Register(
				"StrokeColor",
				typeof (Color),
				typeof (ImageEditor),
				new PropertyMetadata(BluePantoneColor, OnStrokeColorChanged));


		/// <summary>StrokeWidth property</summary>
		public static readonly DependencyProperty StrokeWidthProperty
			= DependencyProperty.Register(
				"StrokeWidth",
				typeof (double),
				typeof (ImageEditor),
				new PropertyMetadata(1.0, OnStrokeWidthChanged));


        /// <summary>Флаг активности формат-кисти</summary>
        public static readonly DependencyProperty IsFormatPainterProperty = DependencyProperty.Register(
            "IsFormatPainter",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(false));


        /// <summary>IsScaleText property</summary>
        public static readonly DependencyProperty IsScaleTextProperty = DependencyProperty.Register(
            "IsScaleText",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(true));


		/// <summary>Курсор мыши</summary>
		public static readonly DependencyProperty MousePositionProperty
			= DependencyProperty.Register(
				"MousePosition",
				typeof (Point),
				typeof (ImageEditor),
				new PropertyMetadata(new Point(0.0, 0.0)));


		/// <summary>Разрешение зумируемого изображения</summary>
		public static readonly DependencyProperty ImageResolutionProperty
			= DependencyProperty.Register(
				"ImageResolution",
				typeof (Catel.Services.Size),
				typeof (ImageEditor),
				new PropertyMetadata(new Catel.Services.Size(0.0, 0.0)));


		/// <summary>Цвет под курсором</summary>
		public static readonly DependencyProperty PixelRGBProperty
			= DependencyProperty.Register(
				"PixelRGB",
				typeof (Color),
				typeof (ImageEditor),
				new PropertyMetadata(Color.FromRgb(0, 0, 0)));


		/// <summary>Яркость под курсором</summary>
		public static readonly DependencyProperty GrayscaleProperty
			= DependencyProperty.Register(
				"Grayscale",
				typeof (int),
				typeof (ImageEditor),
				new PropertyMetadata(0));

        

        /// <summary>UndoManager</summary>
		public static readonly DependencyProperty UndoManagerProperty = DependencyProperty.Register(
			"UndoManager",
			typeof (IUndoManager),
			typeof (ImageEditor),
			new PropertyMetadata(null));


        /// <summary>Calibration Model</summary>
        public static readonly DependencyProperty CalibrationProperty = DependencyProperty.Register(
            "Calibration",
            typeof(CalibrationModel),
            typeof(ImageEditor),
            new PropertyMetadata(null, OnCalibrationChanged));


		/// <summary>Команда удаления графических примитивов</summary>
		public static readonly DependencyProperty DeleteMeasurementsCommandProperty = DependencyProperty.Register(
			"DeleteMeasurementsCommand",
			typeof (IAsyncCommand),
			typeof (ImageEditor),
			new PropertyMetadata(null));


		/// <summary>Команда скрытия графических примитивов</summary>
		public static readonly DependencyProperty HideMeasurementsCommandProperty = DependencyProperty.Register(
			"HideMeasurementsCommand",
			typeof (IAsyncCommand),
			typeof (ImageEditor),
			new PropertyMetadata(null));


        /// <summary>Команда выгрузкп графических примитивов в буфер обмена и удаления из контейнера</summary>
        public static readonly DependencyProperty CutCommandProperty = DependencyProperty.Register(
            "CutCommand",
            typeof(IAsyncCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда выгрузкп графических примитивов в буфер обмена</summary>
        public static readonly DependencyProperty CopyCommandProperty = DependencyProperty.Register(
            "CopyCommand",
            typeof(IAsyncCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда вставки графических примитивиов из буфера в контейнер</summary>
        public static readonly DependencyProperty PasteCommandProperty = DependencyProperty.Register(
            "PasteCommand",
            typeof(IAsyncCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда формат-кисти</summary>
        public static readonly DependencyProperty FormatPainterCommandProperty = DependencyProperty.Register(
            "FormatPainterCommand",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда увеличения масштаба</summary>
        public static readonly DependencyProperty IncreaseZoomProperty = DependencyProperty.Register(
            "IncreaseZoom",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда уменьшения масштаба</summary>
        public static readonly DependencyProperty DecreaseZoomProperty = DependencyProperty.Register(
            "DecreaseZoom",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда вычисления масштаба для приближения до первоначального размера</summary>
        public static readonly DependencyProperty OriginalZoomProperty = DependencyProperty.Register(
            "OriginalZoom",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда вычисления масштаба для приближения до размеров окна</summary>
        public static readonly DependencyProperty FitOnPageZoomProperty = DependencyProperty.Register(
            "FitOnPageZoom",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>IsRulerVisible property</summary>
        public static readonly DependencyProperty IsRulerVisibleProperty = DependencyProperty.Register(
            "IsRulerVisible",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(true));


        /// <summary>IsGridVisible property</summary>
        public static readonly DependencyProperty IsGridVisibleProperty = DependencyProperty.Register(
            "IsGridVisible",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(false));


        /// <summary>CalibrationUnit property</summary>
        public static readonly DependencyProperty CalibrationUnitProperty = DependencyProperty.Register(
            "CalibrationUnit",
            typeof(LengthUnit),
            typeof(ImageEditor),
            new PropertyMetadata(default(LengthUnit)));


        /// <summary>CalibrationCoefficientX property</summary>
        public static readonly DependencyProperty CalibrationCoefficientXProperty = DependencyProperty.Register(
            "CalibrationCoefficientX",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(1.0));


        /// <summary>CalibrationCoefficientY property</summary>
        public static readonly DependencyProperty CalibrationCoefficientYProperty = DependencyProperty.Register(
            "CalibrationCoefficientY",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(1.0));


        /// <summary>CalibrationCoeff property</summary>
        public static readonly DependencyProperty CalibrationCoeffProperty = DependencyProperty.Register(
            "CalibrationCoeff",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(1.0));


        /// <summary>DipPerUnit property</summary>
        public static readonly DependencyProperty DipPerUnitProperty = DependencyProperty.Register(
            "DipPerUnit",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(1.0));


        /// <summary>Команда увеличения масштаба</summary>
        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register(
            "ZoomInCommand",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда уменьшения масштаба</summary>
        public static readonly DependencyProperty ZoomOutCommandProperty = DependencyProperty.Register(
            "ZoomOutCommand",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда приближения до первоначального размера</summary>
        public static readonly DependencyProperty OriginalSizeCommandProperty = DependencyProperty.Register(
            "OriginalSizeCommand",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>Команда приближения до размеров окна</summary>
        public static readonly DependencyProperty FitToViewCommandProperty = DependencyProperty.Register(
            "FitToViewCommand",
            typeof(ICatelCommand),
            typeof(ImageEditor),
            new PropertyMetadata(null));


        /// <summary>HorizontalRulerZero property</summary>
        public static readonly DependencyProperty HorizontalRulerZeroProperty = DependencyProperty.Register(
            "HorizontalRulerZero",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(0.0));


        /// <summary>VerticalRulerZero property</summary>
        public static readonly DependencyProperty VerticalRulerZeroProperty = DependencyProperty.Register(
            "VerticalRulerZero",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(0.0));


        /// <summary>GridBrush property</summary>
        public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register(
            "GridBrush",
            typeof(Color?),
            typeof(ImageEditor),
            new PropertyMetadata(Color.FromArgb(255, 0, 153, 255)));


        /// <summary>GridLineStyle property</summary>
        public static readonly DependencyProperty GridLineStyleProperty = DependencyProperty.Register(
            "GridLineStyle",
            typeof(LineStyle),
            typeof(ImageEditor),
            new PropertyMetadata(default(LineStyle)));


        /// <summary>GridUnit property</summary>
        public static readonly DependencyProperty GridUnitProperty = DependencyProperty.Register(
            "GridUnit",
            typeof(Units),
            typeof(ImageEditor),
            new PropertyMetadata(default(Units)));


        /// <summary>GridLineStep property</summary>
        public static readonly DependencyProperty GridLineStepProperty = DependencyProperty.Register(
            "GridLineStep",
            typeof(double),
            typeof(ImageEditor),
            new PropertyMetadata(20.0));


        /// <summary>GridSubdivisions property</summary>
        public static readonly DependencyProperty GridSubdivisionsProperty = DependencyProperty.Register(
            "GridSubdivisions",
            typeof(int),
            typeof(ImageEditor),
            new PropertyMetadata(1));


        /// <summary>IsPanningEnabled property</summary>
        public static readonly DependencyProperty IsPanningEnabledProperty = DependencyProperty.Register(
            "IsPanningEnabled",
            typeof(bool),
            typeof(ImageEditor),
            new PropertyMetadata(false));


        /// <summary>ItemsFontSize property</summary>
        public static readonly DependencyProperty ItemsFontSizeProperty = DependencyProperty.Register(
            "ItemsFontSize",
            typeof(int),
            typeof(ImageEditor),
            new PropertyMetadata(12, (o, args) => ((ImageEditor)o).SetItemsFontSize((int)args.NewValue)));


        /// <summary>ItemsFontFamily property</summary>
        public static readonly DependencyProperty ItemsFontFamilyProperty = DependencyProperty.Register(
            "ItemsFontFamily",
            typeof(FontFamily),
            typeof(ImageEditor),
            new PropertyMetadata(new FontFamily("Segoe UI"), (o, args) => ((ImageEditor)o).SetItemsFontFamily((FontFamily)args.NewValue)));



        /// <summary>Событие изменения свойств</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>Коэффициент масштабирования</summary>
        public static readonly double ScaleFactor = Math.Sqrt(2);
		
		/// <summary>Отображаемое значение масштаба</summary>
		private int displayedScale;

		/// <summary>Applied template</summary>
		private ScrollViewer scrollViewer;
		/// <summary>Adorner layer</summary>
		private Canvas adornerLayer;
		/// <summary>Tool input surface</summary>
		private FrameworkElement toolInputSurface;
		/// <summary>Selection surface</summary>
		private FrameworkElement selectionSurface;
		/// <summary>Measurement items control</summary>
		private ItemsControl primitivesLayer;
		/// <summary>Tool context</summary>
		private readonly IImageEditorToolContext toolContext;
		/// <summary>Language service</summary>
		private readonly ILanguageService languageService;
		/// <summary>Internal service implementation</summary>
		private readonly IAdornerService adornerService;

		/// <summary>Tool attachment</summary>
		private IDisposable toolAttachment;

        /// <summary>Root Visual</summary>
        private FrameworkElement rootContentContainer;

        /// <summary>Прокси привязки к коллекции примитивов</summary>
        private BindingProxy<ObservableCollection<GraphicPrimitiveModelBase>> primitives;


        /// <summary>Подписка формат-кисти на изменение выделения</summary>
        private IDisposable formatPainterSelectionSubscription;


        /// <summary>Запоминание основного выделенного примитива для формат-кисти</summary>
        private void OnFormatPainterExecute()
        {
            // Picks the first primitive control in visual-tree order that reports
            // IsPrimarySelection. If none does, the field becomes null and the format-painter
            // pipeline set up in OnLoaded filters out every selection change until the command
            // runs again.
            this.primarySelectedMeasurement = this.GetPrimitives().FirstOrDefault(p => p.IsPrimarySelection);
        }

        
        /// <summary>Проверка доступности формат-кисти</summary>
        private bool OnFormatPainterCanExecute()
        {
            // CanExecute checks the models in Image.Measurements, while Execute searches the
            // controls in the visual tree. It is re-queried on load and whenever a model raises
            // PropertyChanged for IsPrimarySelection.
            if (this.Image == null || this.Image.Measurements == null)
            {
                return false;
            }

            return this.Image.Measurements.Any(x => x.IsPrimarySelection);
        }
        
		/// <summary>Initializes a new instance of the <see cref="ImageEditor" /> class.</summary>
		static ImageEditor()
		{
			// Overriding the default style key makes WPF look up this control's style by its own
			// type in the theme dictionary, which supplies the template with the named parts.
			DefaultStyleKeyProperty.OverrideMetadata(
				typeof (ImageEditor),
				new FrameworkPropertyMetadata(typeof (ImageEditor)));

            EffectiveScaleXProperty = EffectiveScaleXPropertyKey.DependencyProperty;
            EffectiveScaleYProperty = EffectiveScaleYPropertyKey.DependencyProperty;

			// The class command bindings route CommonCommands.ZoomInCommand and ZoomOutCommand to
			// every ImageEditor instance. The handlers cast the sender back to the editor and
			// multiply or divide Scale by ScaleFactor.
			CommandManager.RegisterClassCommandBinding(
				typeof (ImageEditor),
				new CommandBinding(CommonCommands.ZoomInCommand, OnZoomIn));

            CommandManager.RegisterClassCommandBinding(
				typeof (ImageEditor),
				new CommandBinding(CommonCommands.ZoomOutCommand, OnZoomOut));
		}



		/// <summary>Инициализация нового экземпляра класса <see cref="ImageEditor" />.</summary>
        public ImageEditor()
		{
			// The adorner service is created before the tool context. TypeFactory builds
			// ToolContext with this editor as its first argument and fills the remaining
			// constructor parameter, the language service, from Catel's service locator.
			this.adornerService = new AdornerService(this);
            this.toolContext = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ToolContext>(this);
			this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();

            // Load and unload manage the tool attachment and the format-painter subscription. The
            // mouse handlers keep the position readouts, the paste target and the context menu up
            // to date.
            this.Initialized += this.OnImageEditorInitialized;
			this.Loaded += this.OnLoaded;
			this.Unloaded += this.OnUnloaded;

			this.MouseMove += this.OnImageEditorMouseMove;

			this.MouseUp += this.OnImageEditorMouseUp;
            this.MouseRightButtonUp += this.OnImageEditorMouseRightButtonUp;

            // The property-changed callback runs only when Scale changes, so the initial
            // percentage is set here from the default value: 1.0 gives 100.
            this.DisplayedScale = (int) (this.Scale * 100);

			// The zoom commands can always execute. The limits come from CoerceScale, which clamps
			// any result to the range 0.1 to 8.
			this.ZoomInCommand = new Command(this.OnZoomInExecute, this.OnZoomInCanExecute);
			this.ZoomOutCommand = new Command(this.OnZoomOutExecute, this.OnZoomOutCanExecute);

            this.OriginalSizeCommand = new Command(this.OnOriginalZoomExecute, () => true);
            this.FitToViewCommand = new Command(this.OnFitToPageZoomExecute, () => true);

            this.FormatPainterCommand = new Command(this.OnFormatPainterExecute, this.OnFormatPainterCanExecute);

            // The theme dictionary of this assembly is loaded with a relative component URI.
            // Application.LoadComponent parses it anew on each call, so every editor gets its own
            // context menu instances.
            var dicuri = "/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml";
            var dic = (ResourceDictionary)Application.LoadComponent(new Uri(dicuri, UriKind.Relative));


            this.contextMenuImageEditor = (ContextMenu)dic["ContextMenuImageEditor"];

            this.contextMenuMeasurements = (ContextMenu)dic["ContextMenuMeasurements"];
            // Items.Cast<MenuItem> requires every top-level item of the measurements menu to be a
            // MenuItem. The edit-annotations entry is found by name, and the right-click handler
            // fills its ItemsSource.
            this.menuItemEditAnnotations = this.contextMenuMeasurements.Items.Cast<MenuItem>().FirstOrDefault(item => item.Name == "menuItemEditAnnotations");


            // Copy, cut, hide and delete can execute only while at least one primitive control is
            // selected. Paste instead depends on the clipboard holding data in the editor's own
            // format.
            this.CopyCommand = new AsyncCommand(this.CopyCommandExecute, this.CanCopyCommandExecute, true);
            this.CutCommand = new AsyncCommand(this.CutCommandExecute, this.CanCutCommandExecute, true);
            this.PasteCommand = new AsyncCommand(this.PasteCommandExecute, this.CanPasteCommandExecute, true);
            this.HideMeasurementsCommand = new AsyncCommand(this.HideMeasurementsCommandExecute, this.CanHideMeasurementsCommandExecute, true);
            this.DeleteMeasurementsCommand = new AsyncCommand(this.DeleteMeasurementsCommandExecute, this.CanDeleteMeasurementsCommandExecute, true);

            // The proxy binds to the path Image.Measurements with this editor as the source.
            // Replacing the Image, or the collection behind it, raises ValueChanged, and
            // OnPrimitivesChanged moves the collection subscriptions to the new collection.
            this.primitives = new BindingProxy<ObservableCollection<GraphicPrimitiveModelBase>>();
            BindingOperations.SetBinding(this.primitives, BindingProxy<ObservableCollection<GraphicPrimitiveModelBase>>.ValueProperty, new Binding("Image.Measurements"){Source = this});
            this.primitives.ValueChanged += this.OnPrimitivesChanged;
        }

        
        /// <summary>Команда увеличения масштаба</summary>
        public ICatelCommand ZoomInCommand
		{
			get { return (ICatelCommand) this.GetValue(ZoomInCommandProperty); }
			set { this.SetValue(ZoomInCommandProperty, value); }
		}



		/// <summary>Команда уменьшения масштаба</summary>
		public ICatelCommand ZoomOutCommand
		{
			get { return (ICatelCommand) this.GetValue(ZoomOutCommandProperty); }
			set { this.SetValue(ZoomOutCommandProperty, value); }
		}


        /// <summary>Команда приближения до первоначального размера</summary>
        public ICatelCommand OriginalSizeCommand
		{
			get { return (ICatelCommand) this.GetValue(OriginalSizeCommandProperty); }
			set { this.SetValue(OriginalSizeCommandProperty, value); }
		}


        /// <summary>Команда приближения до размеров окна</summary>
        public ICatelCommand FitToViewCommand
		{
			get { return (ICatelCommand) this.GetValue(FitToViewCommandProperty); }
			set { this.SetValue(FitToViewCommandProperty, value); }
		}

        /// <summary>FontFamily property</summary>
        public FontFamily ItemsFontFamily
        {
            get { return (FontFamily) this.GetValue(ItemsFontFamilyProperty); }
            set { this.SetValue(ItemsFontFamilyProperty, value); }
        }



        /// <summary>FontSize property</summary>
        public int ItemsFontSize
        {
            get { return (int) this.GetValue(ItemsFontSizeProperty); }
            set { this.SetValue(ItemsFontSizeProperty, value); }
        }



        /// <summary>Мастштаб</summary>
        public double Scale
        {
            // Scale is coerced by CoerceScale, so a stored value is always between 0.1 and 8. For
            // example, setting 10 stores 8. OnScaleChanged then updates both effective scales,
            // DisplayedScale and DipPerUnit.
            get { return (double) this.GetValue(ScaleProperty); }
            set { this.SetValue(ScaleProperty, value); }
        }



		/// <summary>Image</summary>
		public ImageModel Image
		{
			// Setting Image triggers OnImageChanged, which updates the resolution, detects
			// grayscale and clears the adorners. The binding proxy then follows the new Image's
			// Measurements collection.
			get { return (ImageModel) this.GetValue(ImageProperty); }
			set { this.SetValue(ImageProperty, value); }
		}



		/// <summary>Tool</summary>
		/// <value>Tool</value>
		public ITool<IImageEditorToolContext> SelectedTool
		{
			// Changing the tool disposes the previous attachment before the new tool is attached
			// to the shared ToolContext.
			get { return (ITool<IImageEditorToolContext>) this.GetValue(SelectedToolProperty); }
			set { this.SetValue(SelectedToolProperty, value); }
		}


		/// <summary>Tool active?</summary>
		public bool IsToolInputSurfaceActive
		{
			get { return (bool) this.GetValue(IsToolInputSurfaceActiveProperty); }
			set { this.SetValue(IsToolInputSurfaceActiveProperty, value); }
		}



		/// <summary>Selection active?</summary>
		public bool IsSelectionSurfaceActive
		{
			get { return (bool) this.GetValue(IsSelectionSurfaceActiveProperty); }
			set { this.SetValue(IsSelectionSurfaceActiveProperty, value); }
		}

        /// <summary>IsGrayscale</summary>
        public bool IsGrayscale
		{
			get { return (bool) this.GetValue(IsGrayscaleProperty); }
			set
			{
				// The setter raises both the dependency property change and
				// INotifyPropertyChanged. WPF bindings and styles write the dependency property
				// directly, bypassing this setter, so in those cases only the dependency property
				// notification happens.
				this.SetValue(IsGrayscaleProperty, value);
                this.OnPropertyChanged("IsGrayscale");
			}
		}

        /// <summary>Stroke</summary>
		public Color StrokeColor
		{
			get { return (Color) GetValue(StrokeColorProperty); }
			set { SetValue(StrokeColorProperty, value); }
		}


		/// <summary>Stroke width</summary>
		public double StrokeWidth
		{
			get { return (double) this.GetValue(StrokeWidthProperty); }
			set { this.SetValue(StrokeWidthProperty, value); }
		}

        /// <summary>Формат-кисть активна или нет</summary>
        public bool IsFormatPainter
		{
			get { return (bool) this.GetValue(IsFormatPainterProperty); }
			set
			{
				// IsFormatPainter is a plain switch that the subscription in OnLoaded checks.
				// ApplyFormatPainter sets it back to false after one application, so each
				// activation formats a single selection.
				this.SetValue(IsFormatPainterProperty, value);
                this.OnPropertyChanged("IsFormatPainter");
			}
		}



		/// <summary>IsScaleText</summary>
		public bool IsScaleText
		{
			get { return (bool) this.GetValue(IsScaleTextProperty); }
			set
			{
				this.SetValue(IsScaleTextProperty, value);
				this.OnPropertyChanged("IsScaleText");
			}
		}

        /// <summary>Менеджер Undo/Redo</summary>
		public IUndoManager UndoManager
		{
			get { return (IUndoManager) this.GetValue(UndoManagerProperty); }
            set { this.SetValue(UndoManagerProperty, value); }
        }


        /// <summary>Calibration Model</summary>
        public CalibrationModel Calibration
        {
            get { return (CalibrationModel) this.GetValue(CalibrationProperty); }
            set
            {
                this.SetValue(CalibrationProperty, value);
                this.OnPropertyChanged("Calibration");
            }
        }



		/// <summary>Команда удаления графических примитивов</summary>
		public IAsyncCommand DeleteMeasurementsCommand
		{
			get { return (IAsyncCommand) this.GetValue(DeleteMeasurementsCommandProperty); }
			set { this.SetValue(DeleteMeasurementsCommandProperty, value); }
		}


		/// <summary>Команда скрытия графических примитивов</summary>
		public IAsyncCommand HideMeasurementsCommand
		{
			get { return (IAsyncCommand) this.GetValue(HideMeasurementsCommandProperty); }
			set { this.SetValue(HideMeasurementsCommandProperty, value); }
		}


        /// <summary>Команда выгрузкп графических примитивов в буфер обмена</summary>
        public IAsyncCommand CopyCommand
        {
            get { return (IAsyncCommand) this.GetValue(CopyCommandProperty); }
            set { this.SetValue(CopyCommandProperty, value); }
        }


        /// <summary>Команда выгрузкп графических примитивов в буфер обмена и удаления из контейнера</summary>
        public IAsyncCommand CutCommand
        {
            get { return (IAsyncCommand) this.GetValue(CutCommandProperty); }
            set { this.SetValue(CutCommandProperty, value); }
        }


        /// <summary>Команда вставки графических примитивиов из буфера в контейнер</summary>
        public IAsyncCommand PasteCommand
        {
            get { return (IAsyncCommand) this.GetValue(PasteCommandProperty); }
            set { this.SetValue(PasteCommandProperty, value); }
        }


        /// <summary>Команда формат-кисти</summary>
        public ICatelCommand FormatPainterCommand
        {
            get { return (ICatelCommand) this.GetValue(FormatPainterCommandProperty); }
            set { this.SetValue(FormatPainterCommandProperty, value); }
        }


        /// <summary>Команда увеличения масштаба</summary>
        public ICatelCommand IncreaseZoom
        {
            get { return (ICatelCommand) this.GetValue(IncreaseZoomProperty); }
            set { this.SetValue(IncreaseZoomProperty, value); }
        }


        /// <summary>Команда уменьшения масштаба</summary>
        public ICatelCommand DecreaseZoom
        {
            get { return (ICatelCommand) this.GetValue(DecreaseZoomProperty); }
            set { this.SetValue(DecreaseZoomProperty, value); }
        }


        /// <summary>Команда приближения до первоначального размера</summary>
        public ICatelCommand OriginalZoom
        {
            get { return (ICatelCommand) this.GetValue(OriginalZoomProperty); }
            set { this.SetValue(OriginalZoomProperty, value); }
        }


        /// <summary>Команда приближения до размеров окна</summary>
        public ICatelCommand FitOnPageZoom
        {
            get { return (ICatelCommand) this.GetValue(FitOnPageZoomProperty); }
            set { this.SetValue(FitOnPageZoomProperty, value); }
        }


		/// <summary>Максимальный зум</summary>
		public double MaxZoom
		{
			// CoerceScale uses its own bounds of 0.1 and 8 and does not read this property or
			// MinZoom.
			get { return 8.0; }
		}



		/// <summary>Минимальный зум</summary>
		public double MinZoom
        {
			// This value is not read by the coercion in this class, whose lower bound is 0.1.
			get { return 0.125; }
		}


		/// <summary>Отображаемое значение масштаба</summary>
		public int DisplayedScale
        {
			// DisplayedScale is the scale as a truncated integer percentage. A Scale of 1.4142
			// shows as 141, and 0.7071 shows as 70.
			get { return this.displayedScale; }
			set
			{
				this.displayedScale = value;
                this.OnPropertyChanged("DisplayedScale");
			}
		}



		/// <summary>Курсор мыши</summary>
		public Point MousePosition
        {
			// The mouse-move handler sets MousePosition in calibrated units, rounded to two
			// decimals. It is reset to (0, 0) whenever the pointer leaves the image area.
			get { return (Point) this.GetValue(MousePositionProperty); }
			set { this.SetValue(MousePositionProperty, value); }
		}



		/// <summary>Разрешение зумируемого изображения</summary>
		public Catel.Services.Size ImageResolution
		{
			get { return (Catel.Services.Size) this.GetValue(ImageResolutionProperty); }
			set { this.SetValue(ImageResolutionProperty, value); }
		}



		/// <summary>Цвет под курсором</summary>
		public Color PixelRGB
		{
			get { return (Color) this.GetValue(PixelRGBProperty); }
			set { this.SetValue(PixelRGBProperty, value); }
		}



		/// <summary>Яркость под курсором</summary>
		public int Grayscale
		{
			get { return (int) this.GetValue(GrayscaleProperty); }
			set { this.SetValue(GrayscaleProperty, value); }
		}



        /// <summary>Коэффициент масштабирования размера</summary>
        public double DipPerUnit
		{
			// DipPerUnit is recomputed by CalcDipPerUnit as Scale divided by the calibration
			// coefficient, whenever either of them changes.
			get { return (double) this.GetValue(DipPerUnitProperty); }
			set { this.SetValue(DipPerUnitProperty, value); }
		}
		

		/// <summary>Adorner service</summary>
		public IAdornerService AdornerServiceInstance
		{
			// Adorners registered through this service live on the overlay canvas. OnImageChanged
			// clears them all, and collection removals delete those tied to removed models.
			get { return this.adornerService; }
		}
        

		/// <summary>Enable/Disable ruler</summary>
		public bool IsRulerVisible
		{
			get { return (bool) this.GetValue(IsRulerVisibleProperty); }
			set
			{
				this.SetValue(IsRulerVisibleProperty, value);
				this.OnPropertyChanged("IsRulerVisible");
			}
		}


		/// <summary>Enable/Disable grid</summary>
        public bool IsGridVisible
		{
			get { return (bool) this.GetValue(IsGridVisibleProperty); }
			set
			{
				this.SetValue(IsGridVisibleProperty, value);
				this.OnPropertyChanged("IsGridVisible");
			}
		}



		/// <summary>Calibration Units</summary>
		public LengthUnit CalibrationUnit
		{
			get { return (LengthUnit) this.GetValue(CalibrationUnitProperty); }
			set { this.SetValue(CalibrationUnitProperty, value); }
		}



		/// <summary>Calibration coefficient of the X axis</summary>
		public double CalibrationCoefficientX
		{
			get { return (double) this.GetValue(CalibrationCoefficientXProperty); }
			set { this.SetValue(CalibrationCoefficientXProperty, value); }
		}



		/// <summary>Calibration coefficient of the Y axis</summary>
		public double CalibrationCoefficientY
		{
			get { return (double) this.GetValue(CalibrationCoefficientYProperty); }
			set { this.SetValue(CalibrationCoefficientYProperty, value); }
		}



		/// <summary>Calibration coefficient</summary>
		public double CalibrationCoeff
		{
			get { return (double) this.GetValue(CalibrationCoeffProperty); }
			set { this.SetValue(CalibrationCoeffProperty, value); }
		}



		/// <summary>Zero ruler position in PX</summary>
		public double HorizontalRulerZero
		{
			get { return (double) this.GetValue(HorizontalRulerZeroProperty); }
			set { this.SetValue(HorizontalRulerZeroProperty, value); }
		}



		/// <summary>Zero ruler position in PX</summary>
		public double VerticalRulerZero
		{
			get { return (double) this.GetValue(VerticalRulerZeroProperty); }
			set { this.SetValue(VerticalRulerZeroProperty, value); }
		}



		/// <summary>Grid Styling</summary>
		public Color? GridBrush
		{
			get { return (Color?) this.GetValue(GridBrushProperty); }
			set { this.SetValue(GridBrushProperty, value); }
		}


		/// <summary>Linestyle of grid</summary>
		public LineStyle GridLineStyle
		{
			get { return (LineStyle) this.GetValue(GridLineStyleProperty); }
			set { this.SetValue(GridLineStyleProperty, value); }
		}



		/// <summary>Units</summary>
		public Units GridUnit
		{
			get { return (Units) this.GetValue(GridUnitProperty); }
			set { this.SetValue(GridUnitProperty, value); }
		}



		/// <summary>Distance between grid row/column</summary>
		public double GridLineStep
		{
			get { return (double) this.GetValue(GridLineStepProperty); }
			set { this.SetValue(GridLineStepProperty, value); }
		}



		/// <summary>Number of grid cell subdivisions</summary>
		public int GridSubdivisions
		{
			get { return (int) this.GetValue(GridSubdivisionsProperty); }
			set { this.SetValue(GridSubdivisionsProperty, value); }
		}



		/// <summary>Manual panning by imitating tool input</summary>
        public bool IsPanningEnabled
		{
			get { return (bool) this.GetValue(IsPanningEnabledProperty); }
			set { this.SetValue(IsPanningEnabledProperty, value); }
		}



        /// <summary>
		/// Поиск первого дочернего элемента в визуальном дереве.
		/// </summary>
		public static IGraphicPrimitiveControl FindChild(DependencyObject parent)
        {
            // The list type fixes T to IGraphicPrimitiveControl, so this returns the first
            // matching control in depth-first order, or null when none is found.
            var items = new List<IGraphicPrimitiveControl>();
            FindChildren(parent, items);

            return items.FirstOrDefault();
		}


		/// <summary>
		/// Поиск всех дочерних элементов в визуальном дереве.
		/// </summary>
		public static void FindChildren<T>(DependencyObject parent, List<T> list)
			where T : class
		{
			// The search is depth-first in child order. When a child matches, it is added and its
			// own descendants are not searched, so a primitive nested inside another matching
			// primitive is never returned.
			int count = VisualTreeHelper.GetChildrenCount(parent);

			for (int i = 0; i < count; i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(parent, i);

				T childAsNeededType = child as T;

				if (childAsNeededType == null)
				{
					FindChildren(child, list);
				}
				else
				{
					list.Add(childAsNeededType);
				}
			}
		}

		
		/// <summary>Реализует шаблонное поведение для компонента управления.</summary>
        public override void OnApplyTemplate()
		{
			// OnApplyTemplate can run more than once, so each part field is fetched again. The
			// bring-into-view handler is moved from the old root container to the new one, which
			// keeps it from being attached twice.
			base.OnApplyTemplate();
            
			this.scrollViewer = (ScrollViewer) this.GetTemplateChild(PartScrollViewer);
			this.adornerLayer = (Canvas) this.GetTemplateChild(PartAdornerLayer);
			this.toolInputSurface = (FrameworkElement) this.GetTemplateChild(PartToolInputSurface);
			this.selectionSurface = (FrameworkElement) this.GetTemplateChild(PartSelectionSurface);
			this.primitivesLayer = (ItemsControl) this.GetTemplateChild(PartMeasurementLayer);

            if (this.rootContentContainer != null)
            {
                this.rootContentContainer.RequestBringIntoView -= this.OnRequestBringIntoView;
            }

            this.rootContentContainer = (FrameworkElement) this.GetTemplateChild(PartRootContentContainer);
		    
            if (this.rootContentContainer != null)
            {
                this.rootContentContainer.RequestBringIntoView += this.OnRequestBringIntoView;
            }
		}



        /// <summary>События отменяется, чтобы избежать скролинга, когда коллекция меняется</summary>
        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request as handled stops it from bubbling up to the ScrollViewer.
            // Otherwise the view would scroll whenever an element in the content asks to be
            // brought into view, for example when the collection changes.
            e.Handled = true;
        }
        
		/// <summary>Возвращает выделенные в данный момент примитивы</summary>
		public ReadOnlyCollection<IGraphicPrimitiveControl> GetSelectedPrimitives()
		{
			// Each call walks the whole visual tree of the primitives layer and returns the
			// selected controls in tree order as a new read-only snapshot.
			var items = new List<IGraphicPrimitiveControl>();
			FindChildren(this.primitivesLayer, items);

			return items.Where(x => x.IsSelected).ToList().AsReadOnly();
		}



        /// <summary>
        /// Возвращает все примитивы
        /// </summary>
        public ReadOnlyCollection<IGraphicPrimitiveControl> GetPrimitives()
        {
            // The result holds only the controls present in the visual tree at the time of the
            // call. Models without a generated control are not included.
            var items = new List<IGraphicPrimitiveControl>();
            FindChildren(this.primitivesLayer, items);

            return items.AsReadOnly();
        }

        /// <summary>
        /// Возвращает примитив по Id
        /// </summary>
        /// <param name="id">Id</param>
        public IGraphicPrimitiveControl GetPrimitiveById(Guid id)
        {
            // Returns null when no control's model has the given id. The search walks the full
            // tree on every call.
            return GetPrimitives().FirstOrDefault(p => p.Model.Id == id);
        }


		/// <summary>Возвращает все элементы оверлея</summary>
		public ReadOnlyCollection<IAdorner> GetAdorners()
		{
			// Only elements implementing IAdorner are collected, and the search below a matching
			// element stops there, as in FindChildren.
			var items = new List<IAdorner>();
			FindChildren(this.adornerLayer, items);

			return items.AsReadOnly();
		}


		/// <summary>Generate measurement id</summary>
		/// <param name="type">Measurement type</param>
		/// <param name="pending">Measurements of that type numbered but not yet added</param>
		public string GenerateId(Type type, int pending = 0)
		{
			// The id prefix comes from a resource key built from the type name with "Model"
			// replaced by "IdPrefix". The number is one more than the current count of that type
			// plus the pending ones, so ids can repeat after deletions.
			string idPrefix = this.languageService.GetAssemblyResourcesString(type.Name.Replace("Model", "IdPrefix"));
			// For example, with three measurements of the type already present and pending equal
			// to 2, the number is 3 + 2 + 1 = 6. Image must be set, because its Measurements
			// collection is counted.
			return string.Format("{0} {1}",
								 idPrefix,
								 this.Image.Measurements.Count(x => x.GetType() == type) + pending + 1);
		}


		/// <summary>Tool property changed event</summary>
		protected virtual void OnSelectedToolChanged(DependencyPropertyChangedEventArgs e)
		{
			// The old attachment is disposed first so the previous tool can undo its changes, such
			// as the hand tool turning panning off, before the new tool changes the context. A
			// null new tool leaves nothing attached.
			if (this.toolAttachment != null)
			{
				this.toolAttachment.Dispose();
				this.toolAttachment = null;
			}

			var tool = e.NewValue as ITool<IImageEditorToolContext>;
			if (tool != null)
			{
				this.toolAttachment = tool.Attach(this.toolContext);
			}
		}

        /// <summary>Parent visual tree is loaded</summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Can-execute is refreshed on load because the primary selection may have changed
			// while the control was out of the tree.
			this.FormatPainterCommand.RaiseCanExecuteChanged();

		    if (this.formatPainterSelectionSubscription == null)
		    {
		        // The pipeline runs on each selection event from the tool context. It passes only
		        // while the format painter is on and a primary primitive was recorded, collects
		        // the selected models, skips an empty selection and applies the format. If the
		        // primary primitive is still selected, it also receives its own values. The
		        // subscription is created once per load and disposed on unload.
		        this.formatPainterSelectionSubscription = this.toolContext
		            .SelectionStateObservable
		            .Where(_ => this.IsFormatPainter)
		            .Where(_ => this.primarySelectedMeasurement != null)
		            .Select(_ => this.GetSelectedPrimitivesModels().GraphicPrimitives)
		            .Where(x => x.Any())
		            .Subscribe(this.ApplyFormatPainter);
            }

			// On reload the current tool is attached again. The null check stops a tool that
			// OnSelectedToolChanged already attached before loading from being attached a second
			// time.
			if (this.toolAttachment == null && this.SelectedTool != null)
			{
				this.toolAttachment = this.SelectedTool.Attach(this.toolContext);
			}
		}



		/// <summary>Parent visual tree is unloaded</summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
		    // The subscription is disposed and set to null so that the next load creates a fresh
		    // one instead of skipping it.
		    if (this.formatPainterSelectionSubscription != null)
		    {
		        this.formatPainterSelectionSubscription.Dispose();
		        this.formatPainterSelectionSubscription = null;
		    }

            // The tool is detached on unload and attached again on the next load.
            if (this.toolAttachment != null)
			{
				this.toolAttachment.Dispose();
				this.toolAttachment = null;
			}
		}


        /// <summary>Scale property changed</summary>
        protected virtual void OnScaleChanged(DependencyPropertyChangedEventArgs e)
		{
			// Both axes always get the same value from Scale. Each change to them lets ToolContext
			// raise ScaleChanged, once per axis that changes.
			this.EffectiveScaleX = this.Scale;
			this.EffectiveScaleY = this.Scale;

			this.DisplayedScale = (int) (this.Scale * 100);

			this.CalcDipPerUnit();
		}



		/// <summary>Generate the PropertyChanged event.</summary>
		/// <param name="propertyName">Property name.</param>
		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			// Handlers receive a null property name when none is given, which
			// INotifyPropertyChanged listeners treat as a change to all properties.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		

		/// <summary>Key down event</summary>
		protected async override void OnKeyDown(KeyEventArgs e)
		{
			// Delete runs the delete command directly, without checking CanExecute. With nothing
			// selected, an empty list is passed to UndoManager. base.OnKeyDown runs only after the
			// awaited delete has finished.
			switch (e.Key)
			{
				case Key.Delete:
                    await this.DeleteMeasurementsCommandExecute();						
					break;
			}

			base.OnKeyDown(e);
		}



		/// <summary>Ограничение значения масштаба</summary>
        private static object CoerceScale(DependencyObject d, object basevalue)
		{
			// Scale is clamped to the range 0.1 to 8. For example, 0.05 becomes 0.1, and zooming
			// in from 8 gives 11.31, which becomes 8. Zooming out from 0.1 gives 0.0707, which is
			// raised back to 0.1.
			var scale = (double) basevalue;
			if (scale < 0.1)
			{
				return 0.1;
			}
			if (scale > 8)
			{
				return 8.0;
			}
			return scale;
		}



		/// <summary>Monitor calibration changes</summary>
        private static void OnCalibrationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            ((ImageEditor)d).OnCalibrationChanged();
		}



		/// <summary>Monitor calibration changes</summary>
        private void OnCalibrationChanged()
		{
            // A null calibration leaves the unit, coefficients and DipPerUnit as they were.
            // Otherwise both axes take the same single coefficient, and the calibration is also
            // copied onto the current Image.
            if (this.Calibration != null)
			{
				this.CalibrationUnit = this.Calibration.Unit;
				this.CalibrationCoefficientX = this.Calibration.Coefficient;
				this.CalibrationCoefficientY = this.Calibration.Coefficient;
				this.CalcDipPerUnit();
                if (this.Image != null)
				{
					this.Image.Calibration = this.Calibration;
				}
			}
		}



		/// <summary>Calculate how many DIP's are in one user specified unit</summary>
        private void CalcDipPerUnit()
		{
			// Without a calibration the coefficient is 1. For example, a Scale of 2 with a
			// coefficient of 0.5 gives 4 DIPs per unit. A coefficient of 0 gives positive infinity
			// through double division rather than an exception.
			double cal = this.Calibration == null ? 1 : this.Calibration.Coefficient;
			this.DipPerUnit = this.Scale / cal;
		}



		/// <summary>Monitor tool</summary>
		private static void OnSelectedToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ImageEditor) d).OnSelectedToolChanged(e);
		}


		/// <summary>Monitor Scale Changes</summary>
		private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ImageEditor) d).OnScaleChanged(e);
		}



		/// <summary>Dispatch ImageChanged</summary>
		private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Clearing Image to null does nothing here, so the resolution, grayscale flag and
			// adorners keep the values of the previous image.
			if (e.NewValue != null)
			{
			    ImageEditor editor = (ImageEditor)d;                
				editor.OnImageChanged(e.NewValue as ImageModel);
			}
		}
		


		/// <summary>Обработка смены изображения</summary>
		private void OnImageChanged(ImageModel image)
		{
		    // An image without a pixel layer returns early, so in that case the adorners of the
		    // previous image stay on the overlay.
		    if (this.Image.ImageLayer is null) { return; }

            // reset image size property
            this.ImageResolution = new Catel.Services.Size(this.Image.ImageLayer.PixelWidth, this.Image.ImageLayer.PixelHeight);
            // Grayscale is detected only for the Gray8 and Gray16 formats. The mouse handler uses
            // the same test to choose between reading a brightness value and reading a colour.
            if (image != null && image.ImageLayer != null)
			{
				// Automatic Grayscale detection
				this.IsGrayscale = image.ImageLayer.Format == PixelFormats.Gray8 ||
								   image.ImageLayer.Format == PixelFormats.Gray16;
			}

			// adornerLayer is set in OnApplyTemplate, so this step relies on the template having
			// been applied before an image is assigned.
			this.adornerLayer.Children.Clear();
		}



        /// <summary>Событие вызывается при изменении коллекции примитивов</summary>
        private void OnPrimitivesChanged(object sender, BindingProxy<ObservableCollection<GraphicPrimitiveModelBase>>.ValueChangedEventArgs e)
	    {
	        // The collection handler is removed from the old collection and added to the new one.
	        // Each item in the new collection gets a weak PropertyChanged subscription, so the
	        // models do not keep the editor alive.
	        if (e.OldValue != null)
	        {
	            e.OldValue.CollectionChanged -= OnPrimitivesCollectionChanged;
	        }

	        if (e.NewValue != null)
	        {
	            foreach (var item in e.NewValue)
	            {
	                WeakEventListener.SubscribeToWeakPropertyChangedEvent(this, item, this.OnPrimarySelectionChanged, "PropertyChanged");
	            }

                e.NewValue.CollectionChanged += OnPrimitivesCollectionChanged;
	        }
	    }

        /// <summary>Событие вызывается при изменении коллекции примитивов</summary>
        private void OnPrimitivesCollectionChanged(object sender, NotifyCollectionChangedEventArgs  e)
		{
		    // Only Add and Remove are handled. Added items get the same weak PropertyChanged
		    // subscription. Replace, Move and Reset fall through without any work.
		    switch (e.Action)
		    {
		        case NotifyCollectionChangedAction.Add:
		            foreach (var item in e.NewItems)
		            {
		                WeakEventListener.SubscribeToWeakPropertyChangedEvent(this, item, this.OnPrimarySelectionChanged, "PropertyChanged");
		            }
                    break;
                case NotifyCollectionChangedAction.Remove:
		        {
		            // The adorner list is a snapshot taken before the loop, so removing elements
		            // from the canvas does not disturb the enumeration. An adorner is removed when
		            // its AdornedElementModel is the same object as a removed item.
		            var adorners = this.GetAdorners();

		            foreach (var item in e.OldItems)
		            {
		                foreach (var adorner in adorners.Where(a => a.AdornedElementModel == item))
		                {
		                    this.adornerLayer.Children.Remove((UIElement)adorner);
		                }
		            }
		        }
                    break;
            }
		}

        /// <summary>Определение PrimarySelection</summary>
        private void OnPrimarySelectionChanged(object s, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only changes to IsPrimarySelection make the format-painter command re-evaluate
            // whether it can execute. Other property changes on the models are ignored here.
            if (args.PropertyName == "IsPrimarySelection")
            {
                this.FormatPainterCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>Применение формат-кисти</summary>
        private async void ApplyFormatPainter(IList<GraphicPrimitiveModelBase> primitives)
        {
            // The current values are captured by Id before any change, and the undo step restores
            // them from this map. ToDictionary throws on a repeated Id, so the selected models
            // must have distinct ids.
            var copyFormatPainter =
                primitives.ToDictionary(item => item.Id, item => new FormatPainterStruct(item.Color, item.FontFamily, item.FontSize, item.FontWeight));

            // The do step copies colour, font family, size and weight from the primary primitive's
            // model onto each selected model. The undo step writes back the captured values. No
            // context object is needed, so null is passed and returned.
            await this.UndoManager.ExecuteAsync(this.languageService.GetAssemblyResourcesString("FormatPainter"),
                ctx =>
                {
                    primitives.ForEach(x =>
                    {
                        x.Color = this.primarySelectedMeasurement.Model.Color;
                        x.FontFamily = this.primarySelectedMeasurement.Model.FontFamily;
                        x.FontSize = this.primarySelectedMeasurement.Model.FontSize;
                        x.FontWeight = this.primarySelectedMeasurement.Model.FontWeight;
                    });

                    // The painter switches off inside the do step, so each activation formats one
                    // selection. Undo restores the formats but leaves the painter off.
                    this.IsFormatPainter = false;

                    return null;
                },
                ctx => primitives.ForEach(x =>
                {
                    x.Color = copyFormatPainter[x.Id].Color;
                    x.FontFamily = copyFormatPainter[x.Id].FontFamily;

                    x.FontSize = copyFormatPainter[x.Id].FontSize;
                    x.FontWeight = copyFormatPainter[x.Id].FontWeight;
                }),
                null
            );
        }
        
		/// <summary>
		/// This is the class-level handler registered in the static constructor. The sender is the
		/// editor instance that received the routed command.
		/// </summary>
		private static void OnZoomIn(object sender, RoutedEventArgs e)
		{
			((ImageEditor) sender).OnZoomInExecute();
		}


        /// <summary>Уменьшение масштаба</summary>
        private static void OnZoomOut(object sender, ExecutedRoutedEventArgs e)
		{
			((ImageEditor) sender).OnZoomOutExecute();
		}



        /// <summary>Уменьшение масштаба</summary>
		private bool OnZoomOutCanExecute()
		{
			// Zooming out is always allowed. At the lower limit, CoerceScale keeps Scale at 0.1.
			return true;
		}



		/// <summary>Увеличение масштаба</summary>
		private bool OnZoomInCanExecute()
		{
			// Zooming in is always allowed. At the upper limit, CoerceScale keeps Scale at 8.
			return true;
		}



		/// <summary>Увеличение масштаба</summary>
		private void OnZoomInExecute()
		{
            // Each step multiplies by the square root of two, so two steps double the scale: 1
            // becomes 1.414, then 2, with the display showing 141 and then 200.
            this.Scale = this.Scale*ScaleFactor;
		}

		/// <summary>Уменьшение масштаба</summary>
		private void OnZoomOutExecute()
		{
            // Each step divides by the square root of two, so two steps halve the scale: 1 becomes
            // 0.707, then 0.5, with the display showing 70 and then 50.
            this.Scale = this.Scale / ScaleFactor;
		}



        /// <summary>Инициализация редактора</summary>
        private void OnImageEditorInitialized(object sender, EventArgs e)
		{
			// A second set of commands is created on Initialized, bound to the same handlers as
			// ZoomInCommand and the other zoom commands. The original-size and fit commands here
			// have no can-execute check.
			this.IncreaseZoom = new Command(this.OnZoomInExecute, this.OnZoomInCanExecute);
			this.DecreaseZoom = new Command(this.OnZoomOutExecute, this.OnZoomOutCanExecute);
			this.OriginalZoom = new Command(this.OnOriginalZoomExecute);
			this.FitOnPageZoom = new Command(this.OnFitToPageZoomExecute);
		}



		/// <summary>Команда приближения до размеров окна</summary>
		private void OnFitToPageZoomExecute()
		{
            // Fit-to-view takes the smaller of the width and height ratios, so the whole image
            // fits inside the viewport. For example, a 1000x500 viewport and a 2000x2000 image
            // give min(0.5, 0.25) = 0.25. This needs the template to be present; without an image
            // with a layer the scale stays as it is.
            if (this.Image == null || this.Image.ImageLayer == null)
            {
                return;
            }

            // The result is still coerced. A 20000-pixel-wide image in a 1000-DIP-wide view gives
            // 0.05, which CoerceScale raises to 0.1, so the image is shown at twice the fitting
            // width.
            var horScale = this.scrollViewer.ActualWidth / this.Image.ImageLayer.PixelWidth;
            var vertScale = this.scrollViewer.ActualHeight / this.Image.ImageLayer.PixelHeight;

            this.Scale = Math.Min(horScale, vertScale);
        }



		/// <summary>Команда приближения до первоначального размера</summary>
		private void OnOriginalZoomExecute()
		{
			// Resets Scale to 1, so OnScaleChanged sets DisplayedScale to 100 and recomputes
			// DipPerUnit.
			this.Scale = 1f;
		}



		/// <summary>Событие вызывается при изменении положения указателя при нахождении над элементом управления</summary>
		/// <param name="sender">Элемент, вызвавший событие.</param>
		/// <param name="e">Аргументы события.</param>
		private void OnImageEditorMouseMove(object sender, MouseEventArgs e)
		{
			// Without an image layer, the position, colour and brightness readouts keep their last
			// values.
			if (this.Image == null || this.Image.ImageLayer == null)
            {
                return;
			}


            // The position is taken relative to the primitives layer, which is scaled. Negative
            // coordinates are clamped to zero for the readout, but the bounds check below uses the
            // unclamped values.
            var position = Mouse.GetPosition(this.primitivesLayer);
		    var mousePosition = new Point(Math.Max(position.X, 0), Math.Max(position.Y, 0));

            // The position is converted to image pixels and then to calibrated units. For example,
            // with Scale 2, coefficient 0.5 and pointer X 300, the readout is 0.5 × 300 / 2 = 75.
            var cal = this.Calibration == null ? 1 : this.Calibration.Coefficient;
            double multi = cal * mousePosition.X / Math.Max(this.Scale, 0.01);
			this.MousePosition = new Point(Math.Round(multi, 2), Math.Round(cal * mousePosition.Y / Math.Max(this.Scale, 0.01), 2));
			
			// The bounds test and the pixel readout use the uncalibrated position in image pixels.
			// Outside the image the displayed position is reset to the origin and the pixel
			// readout is not updated.
			var pixelPosition = new Point(mousePosition.X / Math.Max(this.Scale, 0.01), mousePosition.Y / Math.Max(this.Scale, 0.01));
			// A pixel index equal to the width or height is already outside the image, as is any
			// negative raw position. In those cases the readout is reset and no pixel is read.
			if (pixelPosition.X >= this.Image.ImageLayer.PixelWidth ||
				pixelPosition.Y >= this.Image.ImageLayer.PixelHeight ||
				position.X < 0 || position.Y < 0)
			{
				this.MousePosition = new Point(0.0, 0.0);
				return;
			}

			// Grayscale formats update the brightness readout, and all other formats update the
			// RGB readout. Only one of the two changes on each move.
			if (this.Image.ImageLayer.Format == PixelFormats.Gray8 ||
				this.Image.ImageLayer.Format == PixelFormats.Gray16)
			{
                this.Grayscale = this.GetGrayPixel(this.Image.ImageLayer, pixelPosition.X, pixelPosition.Y);
			}
			else
			{
				this.PixelRGB = this.GetColorPixel(this.Image.ImageLayer, pixelPosition.X, pixelPosition.Y);
			}
		}

        /// <summary>
        /// Holds the last mouse-up point in primitives-layer coordinates, clamped at zero. Paste
        /// uses it as the drop point, and before any click it is (0, 0).
        /// </summary>
        private Point previousMouseUpPosition;
        /// <summary>Событие вызывается при отпражании кнопки мыши</summary>
        private void OnImageEditorMouseUp(object sender, MouseButtonEventArgs e)
		{
		    // The point is stored in scaled layer units. Paste divides it by the effective scale
		    // to convert it to image pixels.
		    var position = Mouse.GetPosition(this.primitivesLayer);
		    var mousePosition = new Point(Math.Max(position.X, 0), Math.Max(position.Y, 0));
		    this.previousMouseUpPosition = mousePosition;
		}

        /// <summary>Событие вызывается при отпражании кнопки правой мыши</summary>
        private void OnImageEditorMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Without a template there is no layer to hit-test, and the context menu is left as it
            // is.
            if (this.primitivesLayer == null)
            {
                return;
            }
            // The callback casts each hit visual directly to IGraphicPrimitiveControl, so every
            // visual reached inside the layer is expected to implement that interface. Results
            // arrive topmost first.
            VisualTreeHelper.HitTest(this.primitivesLayer, null, this.PointResultCallback,
                new PointHitTestParameters(e.GetPosition(this.primitivesLayer)));
            if (this.controlsUnderPoint.Any()) 
            {

                // The annotations submenu is emptied first, so it only shows entries when a single
                // measurement is targeted below.
                this.menuItemEditAnnotations.ItemsSource = null;
                // Last() takes the final hit reported, which in WPF's topmost-first order is the
                // lowest element in z-order under the pointer.
                var primitive = this.controlsUnderPoint.Last();
                var selected = this.GetPrimitives().Where(p => p.IsSelected).ToArray();
                // The single-target path runs when the clicked primitive is not part of the
                // selection, or when at most one primitive is selected. For example,
                // right-clicking one of three selected primitives keeps all three selected and
                // leaves the annotations submenu empty.
                if (!selected.Any(p => p.Model.Id == primitive.Model.Id) || selected.Count() <= 1)
                {
                    // A primitive that is already selected keeps the current selection. Otherwise
                    // all others are deselected and only the clicked one becomes selected.
                    if (!primitive.IsSelected)
                    {
                        foreach (var graphicPrimitiveControl in selected)
                        {
                            graphicPrimitiveControl.IsSelected = false;
                        }

                        primitive.IsSelected = true;
                    }
                    // Only measurement models provide InfoVisibility entries, so other primitive
                    // types open the menu without annotation items.
                    var measurement = primitive.Model as MeasurementModelBase;
                    if (measurement != null)
                    {
                        this.menuItemEditAnnotations.ItemsSource = measurement.InfoVisibility;

                        foreach (var item in measurement.InfoVisibility)
                        {
                            // Если менять значения для показа в контекстном меню (MeasurementModelBase.InfoVisibility),
                            // то автоматически контекстное меню не обновляется. Данное событие решает проблему.
                            item.Value.PropertyChanged += 
                                (o, args) =>
                                {
                                    if (args.PropertyName == "Visible")
                                    {
                                        ((UIElement)primitive).InvalidateVisual();
                                    }
                                };
                        }
                    }
                }
                // The measurements menu is used whenever any primitive is under the pointer. The
                // image menu is used when the click lands on empty space.
                this.ContextMenu = this.contextMenuMeasurements;
            }
            else
            {
                this.ContextMenu = this.contextMenuImageEditor;
            }

            // The shared list is cleared after each use, so the next right-click starts with no
            // leftover hits from this one.
            this.controlsUnderPoint.Clear();
        }

        /// <summary>List of measurements under mouse cursor.</summary>
        private readonly List<IGraphicPrimitiveControl> controlsUnderPoint = new List<IGraphicPrimitiveControl>();
        /// <summary>
        /// Returning Continue keeps the hit test going through the whole stack, so every primitive
        /// under the point is collected, not just the topmost one.
        /// </summary>
        private HitTestResultBehavior PointResultCallback(HitTestResult result)
        {
            this.controlsUnderPoint.Add((IGraphicPrimitiveControl)result.VisualHit);

            return HitTestResultBehavior.Continue;
        }


		/// <summary>Получение цвета пикселя растра</summary>
		/// <param name="bmp">Растр</param>
		/// <param name="x">Координата точки по оси X</param>
		/// <param name="y">Координата точки по оси Y</param>
		/// <returns>Цвет пикселя</returns>
		private Color GetColorPixel(WriteableBitmap bmp, double x, double y)
		{
			// The address is floor(x) × bytes per pixel + floor(y) × stride. For example, with 4
			// bytes per pixel and a stride of 4000, pixel (10.7, 3.2) starts at 10 × 4 + 3 × 4000
			// = 12040.
			PixelFormat format = bmp.Format;
			int stride = bmp.BackBufferStride; // Length of line
			IntPtr pixelOffset = bmp.BackBuffer; // Buffer

            SampleInfo[] samplesInfo = MediaPixelFormatExtension.GetSamplesInfo(format);

			bmp.Lock();
            int sizeInBytes = samplesInfo.Sum(i => i.Size);
			int pixelAddress = (int) x * sizeInBytes + (int) y * stride;
			var pixel = new byte[sizeInBytes];

			Marshal.Copy(pixelOffset + pixelAddress, pixel, 0, sizeInBytes);
			bmp.Unlock();

		    // The channel positions come from the format's sample layout, so different byte orders
		    // of red, green and blue are handled. Each channel value is taken as a single byte at
		    // its sample offset.
		    int offsetRed = SampleInfoHelper.GetSampleOffset(samplesInfo, SampleType.Red);
		    int offsetGreen = SampleInfoHelper.GetSampleOffset(samplesInfo, SampleType.Green);
		    int offsetBlue = SampleInfoHelper.GetSampleOffset(samplesInfo, SampleType.Blue);

            var actualColor = Color.FromRgb(pixel[offsetRed], pixel[offsetGreen], pixel[offsetBlue]);

			return actualColor;
		}



        /// <summary>Получение яркости пикселя растра</summary>
        /// <param name="bmp">Растр</param>
        /// <param name="x">Координата точки по оси X</param>
        /// <param name="y">Координата точки по оси Y</param>
        /// <returns>Яркость пикселя</returns>
        private int GetGrayPixel(WriteableBitmap bmp, double x, double y)
		{
			PixelFormat format = bmp.Format;
			int stride = bmp.BackBufferStride; // Length of line
			IntPtr pixelOffset = bmp.BackBuffer; // Buffer

			bmp.Lock();

		    // The bytes per pixel round up from the bits per pixel: Gray8 gives 1 and Gray16 gives
		    // 2. For example, in Gray16 with a stride of 200, pixel (5, 2) starts at 5 × 2 + 2 ×
		    // 200 = 410.
		    var bytesPerPixel = (int)Math.Ceiling(format.BitsPerPixel / 8d);

			int pixelAddress = (int) x * bytesPerPixel + (int) y * stride;

            var pixel = new byte[bytesPerPixel];
			Marshal.Copy(pixelOffset + pixelAddress, pixel, 0, bytesPerPixel);
			bmp.Unlock();

			if (format == PixelFormats.Gray8)
			{
				return pixel[0];
			}

			if (format == PixelFormats.Gray16)
			{
				// BitConverter reads the two bytes in machine byte order, and the result ranges
				// from 0 to 65535. Any format other than Gray8 or Gray16 falls through to 0.
				return BitConverter.ToUInt16(pixel, 0);
			}

			return 0;
		}
        
        /// <summary>Модели выделенных графических примитивов</summary>
        private GraphicPrimitivesList GetSelectedPrimitivesModels()
        {
            // Builds a new list of the selected controls' models in visual-tree order. With
            // nothing selected, the list is empty rather than null.
            var primitivesList = new GraphicPrimitivesList
            {
                GraphicPrimitives = new List<GraphicPrimitiveModelBase>()
            };

            primitivesList.GraphicPrimitives.AddRange(this.GetPrimitives().Where(p => p.IsSelected).Select(x => x.Model));

            return primitivesList;
        }

        /// <summary>Установка шрифтов для примитивов</summary>
        private void SetItemsFontFamily(FontFamily fontFamily)
        {
            // Only selected primitives change. ToArray takes a snapshot first, so changes made to
            // the models during the loop cannot disturb the tree walk.
            foreach (var item in this.GetPrimitives().Where(p => p.IsSelected).Select(x => x.Model).ToArray())
            {
                item.FontFamily = fontFamily;
            }
        }

        /// <summary>Установка размеров шрифтов для примитивов</summary>
        private void SetItemsFontSize(int fontSize)
        {
            // Selected primitives and primitives in edit mode both get the new size, so text being
            // edited follows the font size even when it is not selected. A primitive in both
            // groups is simply set twice to the same value.
            foreach (var item in this.GetPrimitives().Where(p => p.IsSelected).Select(x => x.Model).ToArray())
            {
                item.FontSize = fontSize;
            }

            foreach (var item in this.GetPrimitives().Select(x => x.Model).Where(x => x.IsInEditMode).ToArray())
            {
                item.FontSize = fontSize;
            }
        }

        /// <summary>Начало команды выгрузки графического примитива в буфер обмена и удаления из контейнера</summary>
        private Task CutCommandExecute()
        {
            // The clipboard is written at once and is not part of the undo entry. Undoing a cut
            // puts the models back at the end of Measurements, while the clipboard keeps the cut
            // data.
            var primitivesList = this.GetSelectedPrimitivesModels();
            string serializedMeasurements = primitivesList.CatelSerialize();
            Clipboard.SetData(ClipboarDataFormat, serializedMeasurements);

            return this.UndoManager.ExecuteAsync(this.languageService.GetAssemblyResourcesString("Cut"),
                ctx =>
                {
                    foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                    {
                        this.Image.Measurements.Remove(item);
                    }

                    return ctx;
                },
                ctx =>
                {
                    foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                    {
                        this.Image.Measurements.Add(item);
                    }
                }, primitivesList);
        }

        /// <summary>
        /// Cut is enabled only while at least one primitive control in the visual tree is selected.
        /// </summary>
        private bool CanCutCommandExecute()
        {
            return this.GetPrimitives().Any(p => p.IsSelected);
        }

        /// <summary>Событие вызывается при активации команды удаления графического примитива</summary>
        private Task DeleteMeasurementsCommandExecute()
        {
            // Delete works like Cut but does not touch the clipboard. Undo adds the same model
            // instances back at the end of the collection.
            var primitivesList = this.GetSelectedPrimitivesModels();

            return this.UndoManager.ExecuteAsync(this.languageService.GetAssemblyResourcesString("DeleteMeasurements"),
            ctx =>
            {
                foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                {
                    this.Image.Measurements.Remove(item);
                }

                return ctx;
            },
            ctx =>
            {
                foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                {
                    this.Image.Measurements.Add(item);
                }
            }, primitivesList);
        }

        private bool CanDeleteMeasurementsCommandExecute()
        {
            return this.GetPrimitives().Any(p => p.IsSelected);
        }
		
		private Task HideMeasurementsCommandExecute()
        {
            var primitivesList = this.GetSelectedPrimitivesModels();

			string serializedMeasurements = primitivesList.CatelSerialize();

			return this.UndoManager.ExecuteAsync(this.languageService.GetAssemblyResourcesString("HideMeasurements"),
			ctx =>
			{
				var graphicPrimitivesList = (GraphicPrimitivesList)ctx;

				// Intersect keeps only the selected models that are still in Measurements,
				// compared by default equality and without duplicates, and then hides them. Undo
				// shows the same set again.
				this.Image.Measurements
					.Intersect(graphicPrimitivesList.GraphicPrimitives)
					.ForEach(x => x.Visible = false);

				return ctx;
			},
			ctx =>
			{
				var graphicPrimitivesList = (GraphicPrimitivesList)ctx;

				this.Image.Measurements
					.Intersect(graphicPrimitivesList.GraphicPrimitives)
					.ForEach(x => x.Visible = true);
			}, primitivesList);
        }

        private bool CanHideMeasurementsCommandExecute()
        {
            return this.GetPrimitives().Any(p => p.IsSelected);
        }

        /// <summary>События вызывается при выгрузке графического примитива в буфер обмена</summary>
        private Task CopyCommandExecute()
        {
            // The selection is serialized with Catel and placed on the clipboard under the
            // editor's own format. No undo entry is made, and an already completed task is
            // returned.
            var primitivesList = new GraphicPrimitivesList
            {
                GraphicPrimitives = new List<GraphicPrimitiveModelBase>()
            };

            primitivesList.GraphicPrimitives.AddRange(this.GetPrimitives().Where(p => p.IsSelected).Select(x => x.Model));

            string serializedMeasurements = primitivesList.CatelSerialize();
            Clipboard.SetData(ClipboarDataFormat, serializedMeasurements);

            return TaskEx.FromResult(null as object);
        }

        private bool CanCopyCommandExecute()
        {
            return this.GetPrimitives().Any(p => p.IsSelected);
        }

        /// <summary>Событие вызывается при загрузке графического примитива из буфера обмена</summary>
        private Task PasteCommandExecute()
        {
            // Paste reads the clipboard as a string in the editor's own data format. When it is
            // absent or blank, or no image with a layer is loaded, the command does nothing.
            string data = (string) Clipboard.GetData(ClipboarDataFormat);

            // Paste needs non-blank clipboard text and an image with a pixel layer, because the
            // drop point is clamped to the layer's pixel size.
            if (string.IsNullOrWhiteSpace(data) || this.Image == null || this.Image.ImageLayer == null)
            {
                return TaskEx.FromResult(null as object);
            }

            // Deserializing produces new model instances, so pasted items never share references
            // with the models they were copied from. Min below throws on an empty list, so the
            // data must contain at least one primitive.
            var primitivesList = data.CatelDeserialize<GraphicPrimitivesList>();

            // oldMin is the smallest left and top coordinate across the pasted group. Each item
            // keeps its offset from this corner.
            var oldMin = new Point(primitivesList.GraphicPrimitives.Min(p => p.GetLeftTop().X),
                primitivesList.GraphicPrimitives.Min(p => p.GetLeftTop().Y));

            var dest = this.previousMouseUpPosition;
            // The mouse-up point is converted to image pixels and clamped to the image size. For
            // example, a point of (300, 100) at scale 2 on a 400×300 image gives (150, 50).
            dest = new Point(
                Math.Min(dest.X/this.EffectiveScaleX, this.Image.ImageLayer.PixelWidth),
                Math.Min(dest.Y/this.EffectiveScaleY, this.Image.ImageLayer.PixelHeight));

            

            foreach (var item in primitivesList.GraphicPrimitives)
            {
                var itemLeftTop = item.GetLeftTop();
                // The group's corner lands on the destination, and each item keeps its offset. For
                // example, with oldMin at (10, 20) and the destination at (150, 50), an item at
                // (30, 40) moves to (170, 70).
                item.MoveTo(new Point(dest.X + (itemLeftTop.X - oldMin.X),
                    dest.Y + (itemLeftTop.Y - oldMin.Y)));

                // Pasted items get new ids, so pasting the same clipboard content twice never
                // produces duplicate ids. Measurements also get a new user id numbered after the
                // existing ones of their type and the pasted ones of that type before them.
                item.Id = Guid.NewGuid();

                var measurement = item as MeasurementModelBase;
                if (measurement != null)
                {
                    // The pending count is the number of earlier pasted items of the same type. If
                    // two measurements of a type exist and three are pasted, they get numbers 3, 4
                    // and 5.
                    measurement.UserId = this.GenerateId(measurement.GetType(),
                        primitivesList.GraphicPrimitives.TakeWhile(p => p != item).Count(p => p.GetType() == item.GetType()));
                }
            }

            // The do step adds the prepared models, and the undo step removes those same
            // instances. Their ids and positions are fixed before the entry is recorded.
            return this.UndoManager.ExecuteAsync(this.languageService.GetAssemblyResourcesString("Paste"),
            ctx =>
            {
                foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                {
                    this.Image.Measurements.Add(item);
                }

                return ctx;
            },
            ctx =>
            {
                foreach (var item in ((GraphicPrimitivesList)ctx).GraphicPrimitives)
                {
                    this.Image.Measurements.Remove(item);
                }
            }, primitivesList);
        }
        
        private bool CanPasteCommandExecute()
        {
            // Only the presence of the editor's data format is checked here. Whether the content
            // is blank is handled by the Paste step itself.
            return Clipboard.ContainsData(ClipboarDataFormat);
        }

        /// <summary>Tool input events implementation</summary>
        private class InputEvents : IInputEvents
		{
			/// <summary>
			/// Each stream wraps surface events with FromEventPattern, so handlers are attached to
			/// the surfaces only while something is subscribed and are removed when the
			/// subscription is disposed.
			/// </summary>
			readonly IObservable<MouseButtonEventArgs> previewMouseDown;
			readonly IObservable<MouseButtonEventArgs> mouseDown;
			readonly IObservable<MouseEventArgs> mouseMove;
			readonly IObservable<MouseButtonEventArgs> previewMouseUp;
			readonly IObservable<MouseButtonEventArgs> previewMouseRightButtonUp;
			readonly IObservable<MouseButtonEventArgs> mouseUp;
			readonly IObservable<KeyEventArgs> keyDown;
			readonly IObservable<KeyEventArgs> keyUp;

			/// <summary>
			/// The surfaces are read once at construction, so GetInputEvents must be called after
			/// the template is applied. Surfaces created by a later re-templating are not followed.
			/// </summary>
			public InputEvents(ImageEditor editor)
			{
				// tool-specific events
				{
					var surface = editor.toolInputSurface;
					this.previewMouseDown = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
						h => surface.PreviewMouseDown += h,
						h => surface.PreviewMouseDown -= h).Select(x => x.EventArgs);
					this.mouseDown = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
						h => surface.MouseDown += h,
						h => surface.MouseDown -= h).Select(x => x.EventArgs);
					this.mouseMove = Observable.FromEventPattern<MouseEventHandler, MouseEventArgs>(
						h => surface.MouseMove += h,
						h => surface.MouseMove -= h).Select(x => x.EventArgs);
					this.previewMouseUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
						h => surface.PreviewMouseUp += h,
						h => surface.PreviewMouseUp -= h).Select(x => x.EventArgs);
					this.previewMouseRightButtonUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
						h => surface.PreviewMouseRightButtonUp += h,
						h => surface.PreviewMouseRightButtonUp -= h).Select(x => x.EventArgs);
					this.mouseUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
						h => surface.MouseUp += h,
						h => surface.MouseUp -= h).Select(x => x.EventArgs);
					this.keyDown = Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
						h => surface.KeyDown += h,
						h => surface.KeyDown -= h).Select(x => x.EventArgs);
					this.keyUp = Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
						h => surface.KeyUp += h,
						h => surface.KeyUp -= h).Select(x => x.EventArgs);
				}

				// selection-specific events
				{
					// The selection surface's mouse events are merged into the same streams, so a
					// tool sees input from either surface. Key events come only from the tool
					// input surface.
					var surface = editor.selectionSurface;
					this.previewMouseDown = this.previewMouseDown.Merge(
						Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
							h => surface.PreviewMouseDown += h,
							h => surface.PreviewMouseDown -= h).Select(x => x.EventArgs));
					this.mouseDown = this.mouseDown.Merge(
						Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
							h => surface.MouseDown += h,
							h => surface.MouseDown -= h).Select(x => x.EventArgs));
					this.mouseMove = this.mouseMove.Merge(
						Observable.FromEventPattern<MouseEventHandler, MouseEventArgs>(
							h => surface.MouseMove += h,
							h => surface.MouseMove -= h).Select(x => x.EventArgs));
					this.previewMouseUp = this.previewMouseUp.Merge(
						Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
							h => surface.PreviewMouseUp += h,
							h => surface.PreviewMouseUp -= h).Select(x => x.EventArgs));
					this.previewMouseRightButtonUp = this.previewMouseRightButtonUp.Merge(
						Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
							h => surface.PreviewMouseRightButtonUp += h, 
							h => surface.PreviewMouseRightButtonUp -= h).Select(x => x.EventArgs));
					this.mouseUp = this.mouseUp.Merge(
						Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
							h => surface.MouseUp += h,
							h => surface.MouseUp -= h).Select(x => x.EventArgs));
				}
			}

			public IObservable<MouseButtonEventArgs> PreviewMouseDown
			{
				get { return this.previewMouseDown; }
			}

			public IObservable<MouseButtonEventArgs> MouseDown
            {
				get { return this.mouseDown; }
			}

			public IObservable<MouseEventArgs> MouseMove
            {
				get { return this.mouseMove; }
			}

			public IObservable<MouseButtonEventArgs> PreviewMouseUp
			{
				get { return this.previewMouseUp; }
			}

			public IObservable<MouseButtonEventArgs> PreviewMouseRightButtonUp
			{
				get { return this.previewMouseRightButtonUp; }
			}

			public IObservable<MouseButtonEventArgs> MouseUp
			{
				get { return this.mouseUp; }
			}

			public IObservable<KeyEventArgs> KeyDown
            {
				get { return this.keyDown; }
			}

			public IObservable<KeyEventArgs> KeyUp
            {
				get { return this.keyUp; }
			}
		}



		/// <summary>Tool context implementation</summary>
		private class ToolContext : IImageEditorToolContext
		{
			/// <summary>
			/// The context holds no image data of its own. Most properties read or write the editor
			/// live, so tools always see the current image, scale and surfaces.
			/// </summary>
			readonly ImageEditor editor;
			readonly DependencyPropertyWatcher<double> scaleXWatcher;
			readonly DependencyPropertyWatcher<double> scaleYWatcher;
			readonly ILanguageService languageService;
			/// <summary>
			/// Stack of cursors saved by PushCursor. Each pop restores the cursor that was active
			/// before the matching push.
			/// </summary>
			readonly Stack<Cursor> cursors = new Stack<Cursor>();

			public ToolContext(ImageEditor editor, ILanguageService languageService)
			{
                this.languageService = languageService;
                this.editor = editor;

				// One Scale change updates X and then Y, so ScaleChanged is raised twice. For
				// example, going from 1 to 2, during the first event ScaleX is already 2 while
				// ScaleY is still 1.
				this.scaleXWatcher = new DependencyPropertyWatcher<double>(editor, ImageEditor.EffectiveScaleXProperty);
				this.scaleXWatcher.ValueChanged += this.OnScaleChanged;

				this.scaleYWatcher = new DependencyPropertyWatcher<double>(editor, ImageEditor.EffectiveScaleYProperty);
				this.scaleYWatcher.ValueChanged += this.OnScaleChanged;

                // This is used for "Cascading" features that require knowledge of the entire selection. (like
                // the format painter tool for example)
                this.SelectionStateObservable = new System.Reactive.Subjects.Subject<Unit>();
            }

			/// <summary>
			/// Returns the editor's current Image on every read, so tools see an image replacement
			/// without being notified.
			/// </summary>
			public ImageModel Model
			{
				get { return this.editor.Image; }
			}



			public IAdornerService AdornerService
			{
				get { return this.editor.adornerService; }
			}



		    public ILanguageService LanguageService
		    {
		        get { return this.languageService; }
		    }



		    public double ScaleX
			{
				get { return this.editor.EffectiveScaleX; }
			}



			public double ScaleY
			{
				get { return this.editor.EffectiveScaleY; }
			}



            public Color StrokeColor
            {
                get { return this.editor.StrokeColor; }
            }



            public double StrokeWidth
            {
                get { return this.editor.StrokeWidth; }
            }

            public IUndoManager UndoManager
        	{
        		get { return this.editor.UndoManager; }
        	}



        	/// <summary>
        	/// The setters write through to the editor's dependency properties, so a tool can
        	/// switch which input surface is active.
        	/// </summary>
        	public bool IsToolInputSurfaceActive
			{
				get { return this.editor.IsToolInputSurfaceActive; }
				set { this.editor.IsToolInputSurfaceActive = value; }
			}



			public bool IsSelectionSurfaceActive
			{
				get { return this.editor.IsSelectionSurfaceActive; }
				set { this.editor.IsSelectionSurfaceActive = value; }
			}



			/// <summary>
			/// The surface properties return the template parts, which are null until the editor's
			/// template has been applied.
			/// </summary>
			public FrameworkElement PrimitivesLayer
			{
                get { return this.editor.primitivesLayer; }
			}



			public FrameworkElement ToolInputSurface
			{
				get { return this.editor.toolInputSurface; }
			}



			public FrameworkElement SelectionSurface
			{
                get { return this.editor.selectionSurface; }
			}



			public FontFamily ItemsFontFamily
			{
				get { return this.editor.ItemsFontFamily; }
			}



			public int ItemsFontSize
			{
				get { return this.editor.ItemsFontSize; }
			}



			public bool IsPanningEnabled
			{
				get { return this.editor.IsPanningEnabled; }
				set { this.editor.IsPanningEnabled = value; }
			}
			

			/// <summary>
			/// Each call returns a new InputEvents built from the surfaces as they are at that
			/// moment.
			/// </summary>
			public IInputEvents GetInputEvents()
			{
				return new InputEvents(this.editor);
			}



			/// <summary>
			/// The current cursor is saved before the new one is set. Each push should be paired
			/// with one pop to get back to the original cursor.
			/// </summary>
			public void PushCursor(Cursor cursor)
			{
				this.cursors.Push(this.editor.Cursor);
				this.editor.Cursor = cursor;
			}



			/// <summary>
			/// Returns the cursor being replaced. With an empty stack, the cursor is left unchanged
			/// and the current one is returned.
			/// </summary>
			public Cursor PopCursor()
			{
				var oldCursor = this.editor.Cursor;
				if (this.cursors.Count > 0)
				{
					this.editor.Cursor = this.cursors.Pop();
				}
				return oldCursor;
			}



			/// <summary>
			/// The position relative to the adorner layer is divided by the effective scale. For
			/// example, (300, 120) at scale 2 becomes (150, 60) in image pixels.
			/// </summary>
			public Point GetMousePointScaled(MouseEventArgs args)
			{
                var position = args.GetPosition(this.editor.adornerLayer);
				return new Point(position.X / this.ScaleX, position.Y / this.ScaleY);
			}



		    /// <summary>Generate measurement id</summary>
		    public string GenerateId(Type type)
            {
                // Delegates with pending set to 0, so the number is one more than the count of
                // that type already in the image.
                return this.editor.GenerateId(type);
            }
            
			public event EventHandler ScaleChanged;


			private void OnScaleChanged(object sender, DependencyPropertyChangedEventArgs e)
			{
				// The handler is copied to a local first, so a subscriber removed between the null
				// check and the call cannot cause a null invocation.
				var handler = this.ScaleChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
            

            public void AddCalibration(CalibrationModel calibration)
			{
			    // The message is sent first. Setting Calibration then runs OnCalibrationChanged,
			    // which updates the unit, the coefficients, DipPerUnit and the image's
			    // calibration, and also raises PropertyChanged.
			    NewCalibrationMessage.SendWith(calibration);
				this.editor.Calibration = calibration;
            }


		    /// <summary>Возвращает все примитивы</summary>
		    public ReadOnlyCollection<IGraphicPrimitiveControl> GetPrimitives()
		    {
		        // Walks the editor's primitives layer on each call and returns all primitive
		        // controls currently in the visual tree.
		        return this.editor.GetPrimitives();
		    }


            /// <summary>Стрим событий выделения/снятия выделения с графических примитивов</summary>
		    public Subject<Unit> SelectionStateObservable { get; private set; }
		}
	}
}
