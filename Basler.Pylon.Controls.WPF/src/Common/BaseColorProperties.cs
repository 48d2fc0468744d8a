using System.Windows;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF.Common
{
    /// <summary>
    /// Holds attached DependencyProperties for colors together with
    /// there changed-EventHandler which setting transparently other
    /// DependencyProperties.
    /// </summary>
    public static class BaseColorProperties
    {
        #region DependencyProperty

        #region SelectionBrush
        /// <summary>
        /// Attached DependencyProperty SelectionBrush
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.RegisterAttached("SelectionBrush",
                typeof(Brush),
                typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.Inherits,
                    SelectionBrushChanged));
        /// <summary>
        /// static setter of SelectionsBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetSelectionBrush(DependencyObject element, Brush value)
        {
            // SelectionBrush inherits, so a value set on a container reaches every descendant
            // without its own value. SelectionBrushChanged then derives SelectionOpacity025Brush
            // on each of them. Setting null clears the derived brush.
            element.SetValue(SelectionBrushProperty, value);
        }
        /// <summary>
        /// static getter of SelectionsBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetSelectionBrush(DependencyObject element)
        {
            // Returns the inherited value when the element has no local one. It returns null when
            // neither the element nor any ancestor has a value.
            return (Brush)element.GetValue(SelectionBrushProperty);
        }
        #endregion SelectionBrush
        #region FocusBrush
        /// <summary>
        /// Attached DependencyProperty FocusBrush
        /// </summary>
        public static readonly DependencyProperty FocusBrushProperty =
            DependencyProperty.RegisterAttached("FocusBrush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.Inherits,
                    FocusBrushChanged));
        /// <summary>
        /// static setter of FocusBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetFocusBrush(DependencyObject element, Brush value)
        {
            // Setting this re-derives all four FocusOpacity brushes on the element and on each
            // descendant that inherits the value. That means four clones per element per change.
            element.SetValue(FocusBrushProperty, value);
        }
        /// <summary>
        /// static Getter of FocuseBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetFocusBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusBrushProperty);
        }
        #endregion FocusBrush
        #region ParameterTreeMouseOverBrush
        /// <summary>
        /// Attached Dependencyproperty ParameterTreeMouseOverBrush
        /// </summary>
        public static readonly DependencyProperty ParameterTreeMouseOverBrushProperty =
            DependencyProperty.RegisterAttached("ParameterTreeMouseOverBrush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.Inherits,
                    ParameterTreeMouseOverBrushChanged));
        /// <summary>
        /// static Setter of ParameterTreeMouseOverBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetParameterTreeMouseOverBrush(DependencyObject element, Brush value)
        {
            // Inherits like the other brushes; no derived brush depends on this value.
            element.SetValue(ParameterTreeMouseOverBrushProperty, value);
        }
        /// <summary>
        /// static getter of ParameterTreeMouseOverBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetParameterTreeMouseOverBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ParameterTreeMouseOverBrushProperty);
        }
        #endregion ParameterTreeMouseOverBrush
        #region ParameterTreeSelectionBrush
        /// <summary>
        /// Attached Property ParameterTreeSelectionBrush
        /// </summary>
        public static readonly DependencyProperty ParameterTreeSelectionBrushProperty =
            DependencyProperty.RegisterAttached("ParameterTreeSelectionBrush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.Inherits,
                    ParameterTreeSelectionBrushChanged));
        /// <summary>
        /// static setter of ParameterTreeSelectionBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetParameterTreeSelectionBrush(DependencyObject element, Brush value)
        {
            element.SetValue(ParameterTreeSelectionBrushProperty, value);
        }
        /// <summary>
        /// static getter of ParameterTreeSelectionBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetParameterTreeSelectionBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ParameterTreeSelectionBrushProperty);
        }
        #endregion ParameterTreeSelectionBrush
        #region ContentBrush
        /// <summary>
        /// Attached DependencyProperty ContentBrush
        /// </summary>
        public static readonly DependencyProperty ContentBrushProperty =
                DependencyProperty.RegisterAttached("ContentBrush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, ContentBrushChanged));
        /// <summary>
        /// static setter of ContentBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetContentBrush(DependencyObject element, Brush value)
        {
            // Setting this re-derives ContentBrushOpacity025 and ContentBrushOpacity050 here and
            // on inheriting descendants. The brush passed in is never modified.
            element.SetValue(ContentBrushProperty, value);
        }
        /// <summary>
        /// static getter of ContentBrush Attached Poperty
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetContentBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ContentBrushProperty);
        }
        #endregion ContentBrush
        #region EmphasizedContentBrush
        /// <summary>
        /// Attached DependencyProperty EmphasizedContentBrush
        /// </summary>
        public static readonly DependencyProperty EmphasizedContentBrushProperty =
                DependencyProperty.RegisterAttached("EmphasizedContentBrush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, EmphasizedContentBrushChanged));
        /// <summary>
        /// static setter of EmphasizedContentBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetEmphasizedContentBrush(DependencyObject element, Brush value)
        {
            // Drives EmphasizedContentBrushOpacity050 the same way, through one clone per change.
            element.SetValue(EmphasizedContentBrushProperty, value);
        }
        /// <summary>
        /// static getter of EmphasizedContentBrush Attached Poperty
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetEmphasizedContentBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(EmphasizedContentBrushProperty);
        }
        #endregion EmphasizedContentBrush
        #region MiddleFillBrush
        /// <summary>
        /// Attached DependencyProperty MiddleFillBrush
        /// </summary>
        public static readonly DependencyProperty MiddleFillBrushProperty =
                DependencyProperty.RegisterAttached("MiddleFillBrush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, MiddleFillBrushChanged));
        /// <summary>
        /// static setter of MiddleFillBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetMiddleFillBrush(DependencyObject element, Brush value)
        {
            // Drives MiddleFillOpacity05Brush the same way, through one clone per change.
            element.SetValue(MiddleFillBrushProperty, value);
        }
        /// <summary>
        /// static getter of MiddleFillBrush Attached Poperty
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetMiddleFillBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(MiddleFillBrushProperty);
        }
        #endregion MiddleFillBrush
        #region ContainerBackgroundBrush
        /// <summary>
        /// Attached DependencyProperty ContainerBackgroundBrush
        /// </summary>
        public static readonly DependencyProperty ContainerBackgroundBrushProperty =
                DependencyProperty.RegisterAttached("ContainerBackgroundBrush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// static setter ContainerBackgroundBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetContainerBackgroundBrush(DependencyObject element, Brush value)
        {
            // No change handler is registered here, so unlike ContentBrush no semi-transparent
            // copies are derived; the value is only inherited.
            element.SetValue(ContainerBackgroundBrushProperty, value);
        }
        /// <summary>
        /// static getter of ContainerBackgroundBrush Attached Poperty
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetContainerBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(ContainerBackgroundBrushProperty);
        }
        #endregion ContainerBackgroundBrush
        #region EmphasizedContainerBackgroundBrush
        /// <summary>
        /// Attached DependencyProperty EmphasizedContainerBackgroundBrush
        /// </summary>
        public static readonly DependencyProperty EmphasizedContainerBackgroundBrushProperty =
                DependencyProperty.RegisterAttached("EmphasizedContainerBackgroundBrush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// static setter EmphasizedContainerBackgroundBrush Attached Property
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetEmphasizedContainerBackgroundBrush(DependencyObject element, Brush value)
        {
            // Same as ContainerBackgroundBrush: inherited only, nothing derived.
            element.SetValue(EmphasizedContainerBackgroundBrushProperty, value);
        }
        /// <summary>
        /// static getter of EmphasizedContainerBackgroundBrush Attached Poperty
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        [System.Windows.AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static Brush GetEmphasizedContainerBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(EmphasizedContainerBackgroundBrushProperty);
        }
        #endregion EmphasizedContainerBackgroundBrush
        #region MiddleFillOpacity05Brush
        /// <summary>
        /// Attached DependencyPropertyKey MiddleFillOpacity05Brush
        /// </summary>
        private static readonly DependencyPropertyKey MiddleFillOpacity05BrushPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("MiddleFillOpacity05Brush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty MiddleFillOpacity05Brush
        /// </summary>
        public static readonly DependencyProperty MiddleFillOpacity05BrushProperty =
            MiddleFillOpacity05BrushPropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of MiddleFillOpacity05Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetMiddleFillOpacity05Brush(DependencyObject element, Brush value)
        {
            // Only the change handlers call this. The key stays private, so outside code can read
            // or bind MiddleFillOpacity05BrushProperty but cannot set it. SetValue with the public
            // property instead of the key throws InvalidOperationException.
            element.SetValue(MiddleFillOpacity05BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of MiddleFillOpacity05Brush
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetMiddleFillOpacity05Brush(DependencyObject element)
        {
            // The property inherits, so an element reads the brush derived on itself or, failing
            // that, on its nearest ancestor. It is null until some MiddleFillBrush change has run.
            return (Brush)element.GetValue(MiddleFillOpacity05BrushProperty);
        }
        #endregion MiddleFillOpacity05Brush
        #region ContentBrushOpacity025
        /// <summary>
        /// Attached DependencyPropertyKey ContentBrushOpacity025
        /// </summary>
        private static readonly DependencyPropertyKey ContentBrushOpacity025PropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("ContentBrushOpacity025", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty ContentBrushOpacity025
        /// </summary>
        public static readonly DependencyProperty ContentBrushOpacity025Property =
            ContentBrushOpacity025PropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of ContentBrushOpacity025 Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetContentBrushOpacity025(DependencyObject element, Brush value)
        {
            // Written only by ContentBrushChanged, always together with ContentBrushOpacity050.
            element.SetValue(ContentBrushOpacity025PropertyKey, value);
        }
        /// <summary>
        /// static getter of ContentBrushOpacity025
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetContentBrushOpacity025(DependencyObject element)
        {
            return (Brush)element.GetValue(ContentBrushOpacity025Property);
        }
        #endregion ContentBrushOpacity025
        #region ContentBrushOpacity050
        /// <summary>
        /// Attached DependencyPropertyKey ContentBrushOpacity050
        /// </summary>
        private static readonly DependencyPropertyKey ContentBrushOpacity050PropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("ContentBrushOpacity050", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty ContentBrushOpacity050
        /// </summary>
        public static readonly DependencyProperty ContentBrushOpacity050Property =
            ContentBrushOpacity050PropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of ContentBrushOpacity050 Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetContentBrushOpacity050(DependencyObject element, Brush value)
        {
            // Written only by ContentBrushChanged, always directly after ContentBrushOpacity025.
            element.SetValue(ContentBrushOpacity050PropertyKey, value);
        }
        /// <summary>
        /// static getter of ContentBrushOpacity050
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetContentBrushOpacity050(DependencyObject element)
        {
            return (Brush)element.GetValue(ContentBrushOpacity050Property);
        }
        #endregion ContentBrushOpacity050
        #region EmphasizedContentBrushOpacity050
        /// <summary>
        /// Attached DependencyPropertyKey EmphasizedContentBrushOpacity050
        /// </summary>
        private static readonly DependencyPropertyKey EmphasizedContentBrushOpacity050PropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("EmphasizedContentBrushOpacity050", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty EmphasizedContentBrushOpacity050
        /// </summary>
        public static readonly DependencyProperty EmphasizedContentBrushOpacity050Property =
            EmphasizedContentBrushOpacity050PropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of EmphasizedContentBrushOpacity050 Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetEmphasizedContentBrushOpacity050(DependencyObject element, Brush value)
        {
            // Written only by EmphasizedContentBrushChanged through the private key.
            element.SetValue(EmphasizedContentBrushOpacity050PropertyKey, value);
        }
        /// <summary>
        /// static getter of EmphasizedContentBrushOpacity050 Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetEmphasizedContentBrushOpacity050(DependencyObject element)
        {
            return (Brush)element.GetValue(EmphasizedContentBrushOpacity050Property);
        }
        #endregion EmphasizedContentBrushOpacity050
        #region FocusOpacity025Brush
        /// <summary>
        /// Attached DependencyPropertyKey FocusOpacity025Brush
        /// </summary>
        private static readonly DependencyPropertyKey FocusOpacity025BrushPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("FocusOpacity025Brush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty FocusOpacity025Brush
        /// </summary>
        public static readonly DependencyProperty FocusOpacity025BrushProperty =
            FocusOpacity025BrushPropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of FocusOpacity025Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetFocusOpacity025Brush(DependencyObject element, Brush value)
        {
            // Written only by FocusBrushChanged, together with the other three focus levels.
            element.SetValue(FocusOpacity025BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of FocusOpacity025Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetFocusOpacity025Brush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusOpacity025BrushProperty);
        }
        #endregion FocusOpacity025Brush
        #region FocusOpacity050Brush
        /// <summary>
        /// Attached DependencyPropertyKey FocusOpacity050Brush
        /// </summary>
        private static readonly DependencyPropertyKey FocusOpacity050BrushPropertyKey =
                DependencyProperty.RegisterAttachedReadOnly("FocusOpacity050Brush", typeof(Brush), typeof(BaseColorProperties),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty FocusOpacity050Brush
        /// </summary>
        public static readonly DependencyProperty FocusOpacity050BrushProperty =
            FocusOpacity050BrushPropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of FocusOpacity050Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetFocusOpacity050Brush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusOpacity050BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of FocusOpacity050Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetFocusOpacity050Brush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusOpacity050BrushProperty);
        }
        #endregion FocusOpacity050Brush
        #region FocusOpacity075Brush
        /// <summary>
        /// Attached DependencyPropertyKey FocusOpacity075Brush
        /// </summary>
        private static readonly DependencyPropertyKey FocusOpacity075BrushPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("FocusOpacity075Brush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty FocusOpacity075Brush
        /// </summary>
        public static readonly DependencyProperty FocusOpacity075BrushProperty =
            FocusOpacity075BrushPropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of FocusOpacity075Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetFocusOpacity075Brush(DependencyObject element, Brush value)
        {
            element.SetValue(FocusOpacity075BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of FocusOpacity075Brush
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetFocusOpacity075Brush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusOpacity075BrushProperty);
        }
        #endregion FocusOpacity075Brush
        #region FocusOpacity005Brush
        /// <summary>
        /// Attached DependencyPropertyKey FocuseOpacity005Brush
        /// </summary>
        private static readonly DependencyPropertyKey FocusOpacity005BrushPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("FocusOpacity005Brush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// Attached DependencyProperty FocusOpacity005Brush
        /// </summary>
        public static readonly DependencyProperty FocusOpacity005BrushProperty =
            FocusOpacity005BrushPropertyKey.DependencyProperty;
        /// <summary>
        /// static setter of FocuseOpacity005Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetFocusOpacity005Brush(DependencyObject element, Brush value)
        {
            // Written only by FocusBrushChanged, always first of the four focus levels.
            element.SetValue(FocusOpacity005BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of FocuseOpacity005Brush
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetFocusOpacity005Brush(DependencyObject element)
        {
            return (Brush)element.GetValue(FocusOpacity005BrushProperty);
        }
        #endregion FocusOpacity005Brush
        #region SelectionOpacity025Brush
        /// <summary>
        /// Attached DependencyPropertyKey SelectionOpacity025Brush
        /// </summary>
        private static readonly DependencyPropertyKey SelectionOpacity025BrushPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("SelectionOpacity025Brush", typeof(Brush), typeof(BaseColorProperties),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        /// <summary>
        /// static setter of SelectionOpacity025Brush Attached Properity
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        private static void SetSelectionOpacity025Brush(DependencyObject element, Brush value)
        {
            // Written only by SelectionBrushChanged through the private key.
            element.SetValue(SelectionOpacity025BrushPropertyKey, value);
        }
        /// <summary>
        /// static getter of SelectionOpacity025Brush
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Brush GetSelectionOpacity025Brush(DependencyObject element)
        {
            // SelectionOpacity025BrushProperty is declared below this method but after its key.
            // Static fields initialise in textual order, so the key must stay above it. With the
            // key below, reading its DependencyProperty during type initialisation would throw.
            return (Brush)element.GetValue(SelectionOpacity025BrushProperty);
        }

        /// <summary>
        /// Attached DependencyProperty SelectionOpacity025Brush
        /// </summary>
        public static readonly DependencyProperty SelectionOpacity025BrushProperty =
            SelectionOpacity025BrushPropertyKey.DependencyProperty;
        #endregion SelectionOpacity025Brush
        #endregion DependencyProperty


        #region DependencyProperty change handler
        /// <summary>
        /// changed-EventHandler of ContentBrush Attached Properrty
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void ContentBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // Keeps ContentBrushOpacity025 and ContentBrushOpacity050 in step with ContentBrush.
            // Each change makes two new clones, so the brush assigned to ContentBrush is never
            // modified. A frozen brush would throw InvalidOperationException if its Opacity were
            // set directly. ContentBrush inherits, so this also runs on each descendant whose
            // inherited value changes, and every such element ends up holding its own pair of
            // copies.
            if (args.NewValue != null)
            {
                {
                    Brush oldBrush = args.NewValue as Brush; // at the moment its new value stored in the property
                    // A non-null value that is not a Brush clears the derived brushes the same way
                    // as null.
                    if (oldBrush != null)
                    {
                        // copy the brush before set opacity!
                        Brush opacity25Brush = oldBrush.Clone();
                        // Opacity is replaced, not multiplied: a ContentBrush whose own Opacity is
                        // 0.8 yields copies at exactly 0.25 and 0.5, not 0.2 and 0.4. Colour,
                        // gradient stops and transforms carry over unchanged from the clone.
                        opacity25Brush.Opacity = 0.25;
                        Brush opacity50Brush = oldBrush.Clone();
                        opacity50Brush.Opacity = 0.5;
                        // Both values are set only after both clones exist, so each call writes a
                        // matched pair from the same source brush.
                        SetContentBrushOpacity025(dependencyObject, opacity25Brush);
                        SetContentBrushOpacity050(dependencyObject, opacity50Brush);
                    }
                    else
                    {
                        SetContentBrushOpacity025(dependencyObject, null);
                        SetContentBrushOpacity050(dependencyObject, null);
                    }
                }
            }
            else
            {
                // Null is written as a local value rather than cleared. This element and the
                // elements inheriting from it then read null for both derived brushes instead of a
                // value derived on an ancestor.
                SetContentBrushOpacity025(dependencyObject, null);
                SetContentBrushOpacity050(dependencyObject, null);
            }
        }
        /// <summary>
        /// changed-EventHandler EmphasizedContentBrush Attached Properrty
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void EmphasizedContentBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // Only a 0.5 variant is derived for EmphasizedContentBrush. A source with Opacity 1
            // yields EmphasizedContentBrushOpacity050 at 0.5, and a source at 0.3 also yields 0.5.
            if (args.NewValue != null)
            {
                Brush oldBrush = args.NewValue as Brush;
                if (oldBrush != null)
                {
                    Brush emphasized = oldBrush.Clone();
                    emphasized.Opacity = 0.5;
                    SetEmphasizedContentBrushOpacity050(dependencyObject, emphasized);
                }
                else
                {
                    SetEmphasizedContentBrushOpacity050(dependencyObject, null);
                }
            }
            else
            {
                SetEmphasizedContentBrushOpacity050(dependencyObject, null);
            }
        }
        /// <summary>
        /// cahnged-EventHandler of FocusBrush Attached Property
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void FocusBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // Derives four focus levels from one brush. For an opaque blue FocusBrush the results
            // are blue clones with Opacity 0.05, 0.25, 0.5 and 0.75. A brush that already had
            // Opacity 0.5 gives the same four values, since each is overwritten, not scaled.
            if (args.NewValue != null)
            {
                Brush oldBrush = args.NewValue as Brush;
                if (oldBrush != null)
                {
                    Brush opacity005 = oldBrush.Clone();
                    opacity005.Opacity = 0.05;
                    Brush opacity025 = oldBrush.Clone();
                    opacity025.Opacity = 0.25;
                    Brush opacity050 = oldBrush.Clone();
                    opacity050.Opacity = 0.5;
                    Brush opacity075 = oldBrush.Clone();
                    opacity075.Opacity = 0.75;
                    // The four derived focus brushes are always set or cleared as a group. So if
                    // one is non-null, the last FocusBrush change on this element was to a Brush.
                    SetFocusOpacity005Brush(dependencyObject, opacity005);
                    SetFocusOpacity025Brush(dependencyObject, opacity025);
                    SetFocusOpacity050Brush(dependencyObject, opacity050);
                    SetFocusOpacity075Brush(dependencyObject, opacity075);
                }
                else
                {
                    SetFocusOpacity005Brush(dependencyObject, null);
                    SetFocusOpacity025Brush(dependencyObject, null);
                    SetFocusOpacity050Brush(dependencyObject, null);
                    SetFocusOpacity075Brush(dependencyObject, null);
                }
            }
            else
            {
                // Same explicit-null rule as for ContentBrush: descendants inherit the null, not
                // an ancestor's derived focus brushes.
                SetFocusOpacity005Brush(dependencyObject, null);
                SetFocusOpacity025Brush(dependencyObject, null);
                SetFocusOpacity050Brush(dependencyObject, null);
                SetFocusOpacity075Brush(dependencyObject, null);
            }
        }

        /// <summary>
        /// changed-eventHandler of the ParameterTreeMouseOverBrush Attached Property
        /// </summary>
        private static void ParameterTreeMouseOverBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {

        }

        /// <summary>
        /// changed-EventHandler of the ParameterTreeSelectionBrush Attached Property
        /// </summary>
        private static void ParameterTreeSelectionBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {

        }
        /// <summary>
        /// changed-EventHandler of MiddleFillBrush Attached Property
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void MiddleFillBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // The suffix 05 in MiddleFillOpacity05Brush means Opacity 0.5, the level other
            // properties spell 050. One clone is made per change, and a null or non-Brush value
            // clears it.
            if (args.NewValue != null)
            {
                Brush oldBrush = args.NewValue as Brush;
                if (oldBrush != null)
                {
                    Brush emphasized = oldBrush.Clone();
                    emphasized.Opacity = 0.5;
                    SetMiddleFillOpacity05Brush(dependencyObject, emphasized);
                }
                else
                {
                    SetMiddleFillOpacity05Brush(dependencyObject, null);
                }
            }
            else
            {
                SetMiddleFillOpacity05Brush(dependencyObject, null);
            }
        }

        /// <summary>
        /// changed-EventHandler of the SelectionBrush Attached Property
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void SelectionBrushChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            // Selection gets only a 0.25 variant, written to SelectionOpacity025Brush; null or a
            // non-Brush value clears it.
            if (args.NewValue != null)
            {
                Brush oldBrush = args.NewValue as Brush;
                if (oldBrush != null)
                {
                    Brush some = oldBrush.Clone();
                    some.Opacity = 0.25;
                    SetSelectionOpacity025Brush(dependencyObject, some);
                }
                else
                {
                    SetSelectionOpacity025Brush(dependencyObject, null);
                }
            }
            else
            {
                SetSelectionOpacity025Brush(dependencyObject, null);
            }
        }
        #endregion DependencyProperty change handler

        /// <summary>
        /// Registers Attached Properties at behalf the owner of them
        /// </summary>
        /// <param name="ownerType"></param>
        internal static void AddOwner(System.Type ownerType)
        {
            // Makes ownerType an additional owner of each settable brush, so that type can use
            // them as its own properties. They keep the same identifier and default metadata,
            // including inheritance and the change handler. The read-only derived brushes are not
            // added: they stay owned by BaseColorProperties and are read through its Get methods
            // or public property fields. AddOwner returns the same DependencyProperty, so its
            // result is not kept.
            FocusBrushProperty.AddOwner(ownerType);
            SelectionBrushProperty.AddOwner(ownerType);
            ContentBrushProperty.AddOwner(ownerType);
            EmphasizedContentBrushProperty.AddOwner(ownerType);
            EmphasizedContainerBackgroundBrushProperty.AddOwner(ownerType);
            ContainerBackgroundBrushProperty.AddOwner(ownerType);
            MiddleFillBrushProperty.AddOwner(ownerType);
            ParameterTreeMouseOverBrushProperty.AddOwner(ownerType);
            ParameterTreeSelectionBrushProperty.AddOwner(ownerType);
        }
    }
}
