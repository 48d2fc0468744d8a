using System.Windows.Controls;
using Fluent;

namespace ElveDex.Imaging.Views
{
    /// <summary>
    /// Представление вкладки ScaleBar'a.
    /// </summary>
    public partial class ScaleBarTabView : RibbonTabItem
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ScaleBarTabView()
        {
            // Loads the ribbon tab layout from XAML.
            InitializeComponent();
        }
    }
}
