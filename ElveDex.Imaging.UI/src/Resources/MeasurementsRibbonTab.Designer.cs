namespace ElveDex.Imaging.UI.Resources {
    /// <summary>
    ///   Uma classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // por meio de uma ferramenta como ResXFileCodeGenerator.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // novamente com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MeasurementsRibbonTab {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MeasurementsRibbonTab() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.UI.Resources.MeasurementsRibbonTab", typeof(MeasurementsRibbonTab).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Adjust {
            get {
                return ResourceManager.GetString("Adjust", resourceCulture);
            }
        }
        
        internal static string Angle {
            get {
                return ResourceManager.GetString("Angle", resourceCulture);
            }
        }
        
        internal static string Angles {
            get {
                return ResourceManager.GetString("Angles", resourceCulture);
            }
        }
        
        internal static string AnglesToolTip {
            get {
                return ResourceManager.GetString("AnglesToolTip", resourceCulture);
            }
        }
        
        internal static string AnglesToolTipTitle {
            get {
                return ResourceManager.GetString("AnglesToolTipTitle", resourceCulture);
            }
        }
        
        internal static string AnnotationsGroup {
            get {
                return ResourceManager.GetString("AnnotationsGroup", resourceCulture);
            }
        }
        
        internal static string Appearance {
            get {
                return ResourceManager.GetString("Appearance", resourceCulture);
            }
        }
        
        internal static string ApplyCalibration {
            get {
                return ResourceManager.GetString("ApplyCalibration", resourceCulture);
            }
        }
        
        internal static string ApplyCalibrationToolTip {
            get {
                return ResourceManager.GetString("ApplyCalibrationToolTip", resourceCulture);
            }
        }
        
        internal static string ApplyCalibrationToolTipTitle {
            get {
                return ResourceManager.GetString("ApplyCalibrationToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Arrows {
            get {
                return ResourceManager.GetString("Arrows", resourceCulture);
            }
        }
        
        internal static string ArrowsToolTip {
            get {
                return ResourceManager.GetString("ArrowsToolTip", resourceCulture);
            }
        }
        
        internal static string ArrowsToolTipTitle {
            get {
                return ResourceManager.GetString("ArrowsToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Calibration {
            get {
                return ResourceManager.GetString("Calibration", resourceCulture);
            }
        }
        
        internal static string CircleD {
            get {
                return ResourceManager.GetString("CircleD", resourceCulture);
            }
        }
        
        internal static string CircleR {
            get {
                return ResourceManager.GetString("CircleR", resourceCulture);
            }
        }
        
        internal static string Circles {
            get {
                return ResourceManager.GetString("Circles", resourceCulture);
            }
        }
        
        internal static string CirclesToolTip {
            get {
                return ResourceManager.GetString("CirclesToolTip", resourceCulture);
            }
        }
        
        internal static string CirclesToolTipTitle {
            get {
                return ResourceManager.GetString("CirclesToolTipTitle", resourceCulture);
            }
        }
        
        internal static string CircleT {
            get {
                return ResourceManager.GetString("CircleT", resourceCulture);
            }
        }
        
        internal static string Clipboard {
            get {
                return ResourceManager.GetString("Clipboard", resourceCulture);
            }
        }
        
        internal static string ColorToolTip {
            get {
                return ResourceManager.GetString("ColorToolTip", resourceCulture);
            }
        }
        
        internal static string ColorToolTipTitle {
            get {
                return ResourceManager.GetString("ColorToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        internal static string CopyToolTip {
            get {
                return ResourceManager.GetString("CopyToolTip", resourceCulture);
            }
        }
        
        internal static string CopyToolTipTitle {
            get {
                return ResourceManager.GetString("CopyToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Counters {
            get {
                return ResourceManager.GetString("Counters", resourceCulture);
            }
        }
        
        internal static string CountersToolTip {
            get {
                return ResourceManager.GetString("CountersToolTip", resourceCulture);
            }
        }
        
        internal static string CountersToolTipTitle {
            get {
                return ResourceManager.GetString("CountersToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        internal static string CutToolTip {
            get {
                return ResourceManager.GetString("CutToolTip", resourceCulture);
            }
        }
        
        internal static string CutToolTipTitle {
            get {
                return ResourceManager.GetString("CutToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Diamond {
            get {
                return ResourceManager.GetString("Diamond", resourceCulture);
            }
        }
        
        internal static string E {
            get {
                return ResourceManager.GetString("E", resourceCulture);
            }
        }
        
        internal static string Ellipse {
            get {
                return ResourceManager.GetString("Ellipse", resourceCulture);
            }
        }
        
        internal static string EllipseToolTip {
            get {
                return ResourceManager.GetString("EllipseToolTip", resourceCulture);
            }
        }
        
        internal static string EllipseToolTipTitle {
            get {
                return ResourceManager.GetString("EllipseToolTipTitle", resourceCulture);
            }
        }
        
        internal static string FontSizeToolTip {
            get {
                return ResourceManager.GetString("FontSizeToolTip", resourceCulture);
            }
        }
        
        internal static string FontSizeToolTipTitle {
            get {
                return ResourceManager.GetString("FontSizeToolTipTitle", resourceCulture);
            }
        }
        
        internal static string FontToolTip {
            get {
                return ResourceManager.GetString("FontToolTip", resourceCulture);
            }
        }
        
        internal static string FontToolTipTitle {
            get {
                return ResourceManager.GetString("FontToolTipTitle", resourceCulture);
            }
        }
        
        internal static string FormatPainter {
            get {
                return ResourceManager.GetString("FormatPainter", resourceCulture);
            }
        }
        
        internal static string FormatPainterToolTip {
            get {
                return ResourceManager.GetString("FormatPainterToolTip", resourceCulture);
            }
        }
        
        internal static string FormatPainterToolTipTitle {
            get {
                return ResourceManager.GetString("FormatPainterToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Hand {
            get {
                return ResourceManager.GetString("Hand", resourceCulture);
            }
        }
        
        internal static string HandToolTip {
            get {
                return ResourceManager.GetString("HandToolTip", resourceCulture);
            }
        }
        
        internal static string HandToolTipTitle {
            get {
                return ResourceManager.GetString("HandToolTipTitle", resourceCulture);
            }
        }
        
        internal static string LinearAngle {
            get {
                return ResourceManager.GetString("LinearAngle", resourceCulture);
            }
        }
        
        internal static string Lines {
            get {
                return ResourceManager.GetString("Lines", resourceCulture);
            }
        }
        
        internal static string LinesToolTip {
            get {
                return ResourceManager.GetString("LinesToolTip", resourceCulture);
            }
        }
        
        internal static string LinesToolTipTitle {
            get {
                return ResourceManager.GetString("LinesToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }
        
        internal static string ManageCalibrationsToolTip {
            get {
                return ResourceManager.GetString("ManageCalibrationsToolTip", resourceCulture);
            }
        }
        
        internal static string ManageCalibrationsToolTipTitle {
            get {
                return ResourceManager.GetString("ManageCalibrationsToolTipTitle", resourceCulture);
            }
        }
        
        internal static string MeasurementsGroup {
            get {
                return ResourceManager.GetString("MeasurementsGroup", resourceCulture);
            }
        }
        
        internal static string MeasurementsHeader {
            get {
                return ResourceManager.GetString("MeasurementsHeader", resourceCulture);
            }
        }
        
        internal static string N {
            get {
                return ResourceManager.GetString("N", resourceCulture);
            }
        }
        
        internal static string NE {
            get {
                return ResourceManager.GetString("NE", resourceCulture);
            }
        }
        
        internal static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        internal static string NewCalibrationToolTip {
            get {
                return ResourceManager.GetString("NewCalibrationToolTip", resourceCulture);
            }
        }
        
        internal static string NewCalibrationToolTipTitle {
            get {
                return ResourceManager.GetString("NewCalibrationToolTipTitle", resourceCulture);
            }
        }
        
        internal static string NW {
            get {
                return ResourceManager.GetString("NW", resourceCulture);
            }
        }
        
        internal static string Pan {
            get {
                return ResourceManager.GetString("Pan", resourceCulture);
            }
        }
        
        internal static string ParallelLines {
            get {
                return ResourceManager.GetString("ParallelLines", resourceCulture);
            }
        }
        
        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        internal static string PasteToolTip {
            get {
                return ResourceManager.GetString("PasteToolTip", resourceCulture);
            }
        }
        
        internal static string PasteToolTipTitle {
            get {
                return ResourceManager.GetString("PasteToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Polygon {
            get {
                return ResourceManager.GetString("Polygon", resourceCulture);
            }
        }
        
        internal static string PolygonToolTip {
            get {
                return ResourceManager.GetString("PolygonToolTip", resourceCulture);
            }
        }
        
        internal static string PolygonToolTipTitle {
            get {
                return ResourceManager.GetString("PolygonToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Polyline {
            get {
                return ResourceManager.GetString("Polyline", resourceCulture);
            }
        }
        
        internal static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        internal static string PreferencesToolTip {
            get {
                return ResourceManager.GetString("PreferencesToolTip", resourceCulture);
            }
        }
        
        internal static string PreferencesToolTipTitle {
            get {
                return ResourceManager.GetString("PreferencesToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Rectangle {
            get {
                return ResourceManager.GetString("Rectangle", resourceCulture);
            }
        }
        
        internal static string RectangleToolTip {
            get {
                return ResourceManager.GetString("RectangleToolTip", resourceCulture);
            }
        }
        
        internal static string RectangleToolTipTitle {
            get {
                return ResourceManager.GetString("RectangleToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Rectangular {
            get {
                return ResourceManager.GetString("Rectangular", resourceCulture);
            }
        }
        
        internal static string Rounded {
            get {
                return ResourceManager.GetString("Rounded", resourceCulture);
            }
        }
        
        internal static string S {
            get {
                return ResourceManager.GetString("S", resourceCulture);
            }
        }
        
        internal static string ScaleText {
            get {
                return ResourceManager.GetString("ScaleText", resourceCulture);
            }
        }
        
        internal static string SE {
            get {
                return ResourceManager.GetString("SE", resourceCulture);
            }
        }
        
        internal static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        internal static string SelectToolTip {
            get {
                return ResourceManager.GetString("SelectToolTip", resourceCulture);
            }
        }
        
        internal static string SelectToolTipTitle {
            get {
                return ResourceManager.GetString("SelectToolTipTitle", resourceCulture);
            }
        }
        
        internal static string SingleLine {
            get {
                return ResourceManager.GetString("SingleLine", resourceCulture);
            }
        }
        
        internal static string StrokeWidthToolTip {
            get {
                return ResourceManager.GetString("StrokeWidthToolTip", resourceCulture);
            }
        }
        
        internal static string StrokeWidthToolTipTitle {
            get {
                return ResourceManager.GetString("StrokeWidthToolTipTitle", resourceCulture);
            }
        }
        
        internal static string SW {
            get {
                return ResourceManager.GetString("SW", resourceCulture);
            }
        }
        
        internal static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        internal static string TextToolTip {
            get {
                return ResourceManager.GetString("TextToolTip", resourceCulture);
            }
        }
        
        internal static string TextToolTipTitle {
            get {
                return ResourceManager.GetString("TextToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Tools {
            get {
                return ResourceManager.GetString("Tools", resourceCulture);
            }
        }
        
        internal static string W {
            get {
                return ResourceManager.GetString("W", resourceCulture);
            }
        }
    }
}
