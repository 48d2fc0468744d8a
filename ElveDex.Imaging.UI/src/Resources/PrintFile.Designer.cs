namespace ElveDex.Imaging.UI.Resources {
    using System;
    
    
    /// <summary>
    ///   Uma classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // por meio de uma ferramenta como ResXFileCodeGenerator.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // novamente com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class PrintFile {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PrintFile() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.UI.Resources.PrintFile", typeof(PrintFile).Assembly);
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
        
        internal static string BurnInRuler {
            get {
                return ResourceManager.GetString("BurnInRuler", resourceCulture);
            }
        }
        
        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        internal static string CopiesLabel {
            get {
                return ResourceManager.GetString("CopiesLabel", resourceCulture);
            }
        }
        
        internal static string FitToViewToolTip {
            get {
                return ResourceManager.GetString("FitToViewToolTip", resourceCulture);
            }
        }
        
        internal static string FitToViewToolTipTitle {
            get {
                return ResourceManager.GetString("FitToViewToolTipTitle", resourceCulture);
            }
        }
        
        internal static string OriginalSizeToolTip {
            get {
                return ResourceManager.GetString("OriginalSizeToolTip", resourceCulture);
            }
        }
        
        internal static string OriginalSizeToolTipTitle {
            get {
                return ResourceManager.GetString("OriginalSizeToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        internal static string Printer {
            get {
                return ResourceManager.GetString("Printer", resourceCulture);
            }
        }
        
        internal static string PrinterBusy {
            get {
                return ResourceManager.GetString("PrinterBusy", resourceCulture);
            }
        }
        
        internal static string PrinterDoorOpen {
            get {
                return ResourceManager.GetString("PrinterDoorOpen", resourceCulture);
            }
        }
        
        internal static string PrinterError {
            get {
                return ResourceManager.GetString("PrinterError", resourceCulture);
            }
        }
        
        internal static string PrinterInitializing {
            get {
                return ResourceManager.GetString("PrinterInitializing", resourceCulture);
            }
        }
        
        internal static string PrinterIOActive {
            get {
                return ResourceManager.GetString("PrinterIOActive", resourceCulture);
            }
        }
        
        internal static string PrinterManualFeed {
            get {
                return ResourceManager.GetString("PrinterManualFeed", resourceCulture);
            }
        }
        
        internal static string PrinterNoToner {
            get {
                return ResourceManager.GetString("PrinterNoToner", resourceCulture);
            }
        }
        
        internal static string PrinterOffline {
            get {
                return ResourceManager.GetString("PrinterOffline", resourceCulture);
            }
        }
        
        internal static string PrinterOutOfMemory {
            get {
                return ResourceManager.GetString("PrinterOutOfMemory", resourceCulture);
            }
        }
        
        internal static string PrinterOutputBinFull {
            get {
                return ResourceManager.GetString("PrinterOutputBinFull", resourceCulture);
            }
        }
        
        internal static string PrinterPagePunt {
            get {
                return ResourceManager.GetString("PrinterPagePunt", resourceCulture);
            }
        }
        
        internal static string PrinterPaperJam {
            get {
                return ResourceManager.GetString("PrinterPaperJam", resourceCulture);
            }
        }
        
        internal static string PrinterPaperOut {
            get {
                return ResourceManager.GetString("PrinterPaperOut", resourceCulture);
            }
        }
        
        internal static string PrinterPaperProblem {
            get {
                return ResourceManager.GetString("PrinterPaperProblem", resourceCulture);
            }
        }
        
        internal static string PrinterPaused {
            get {
                return ResourceManager.GetString("PrinterPaused", resourceCulture);
            }
        }
        
        internal static string PrinterPendingDeletion {
            get {
                return ResourceManager.GetString("PrinterPendingDeletion", resourceCulture);
            }
        }
        
        internal static string PrinterPowerSave {
            get {
                return ResourceManager.GetString("PrinterPowerSave", resourceCulture);
            }
        }
        
        internal static string PrinterPrinting {
            get {
                return ResourceManager.GetString("PrinterPrinting", resourceCulture);
            }
        }
        
        internal static string PrinterProcessing {
            get {
                return ResourceManager.GetString("PrinterProcessing", resourceCulture);
            }
        }
        
        internal static string PrinterProperties {
            get {
                return ResourceManager.GetString("PrinterProperties", resourceCulture);
            }
        }
        
        internal static string PrinterReady {
            get {
                return ResourceManager.GetString("PrinterReady", resourceCulture);
            }
        }
        
        internal static string PrinterServerUnknown {
            get {
                return ResourceManager.GetString("PrinterServerUnknown", resourceCulture);
            }
        }
        
        internal static string PrinterStatus {
            get {
                return ResourceManager.GetString("PrinterStatus", resourceCulture);
            }
        }
        
        internal static string PrinterStatusUnavailable {
            get {
                return ResourceManager.GetString("PrinterStatusUnavailable", resourceCulture);
            }
        }
        
        internal static string PrinterTonerLow {
            get {
                return ResourceManager.GetString("PrinterTonerLow", resourceCulture);
            }
        }
        
        internal static string PrinterUserIntervention {
            get {
                return ResourceManager.GetString("PrinterUserIntervention", resourceCulture);
            }
        }
        
        internal static string SelectPrinter {
            get {
                return ResourceManager.GetString("SelectPrinter", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string TwoPagesToolTip {
            get {
                return ResourceManager.GetString("TwoPagesToolTip", resourceCulture);
            }
        }
        
        internal static string TwoPagesToolTipTitle {
            get {
                return ResourceManager.GetString("TwoPagesToolTipTitle", resourceCulture);
            }
        }
        
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        internal static string Where {
            get {
                return ResourceManager.GetString("Where", resourceCulture);
            }
        }
        
        internal static string WholePageToolTip {
            get {
                return ResourceManager.GetString("WholePageToolTip", resourceCulture);
            }
        }
        
        internal static string WholePageToolTipTitle {
            get {
                return ResourceManager.GetString("WholePageToolTipTitle", resourceCulture);
            }
        }
    }
}
