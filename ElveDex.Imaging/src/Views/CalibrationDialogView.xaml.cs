using System.Windows;
using System.Windows.Controls;
using Catel.MVVM;
using ElveDex.Common.Controls;
using ElveDex.Imaging.ViewModels;

namespace ElveDex.Imaging.Views
{
    /// <summary>
    /// Представление диалогового окна калибровки.
    /// </summary>
    /// <remarks>
    /// Примененный паттерн IView является решением проблемы соответсвия ViewModel и View(более подробно в https://github.com/Catel/Catel/wiki/IView, https://github.com/Catel/Catel/wiki/Mv...-Pattern)
    /// </remarks>
    public partial class CalibrationDialogView : ModernWindowBorderless
    {
        /// <summary>
        /// Конструктор позволяющий инициализировать ViewModel.
        /// </summary>
        public CalibrationDialogView()
            : this(null)
        {
        }

        /// <summary>
        /// Конструктор позволяющий инициализировать ViewModel.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public CalibrationDialogView(CalibrationDialogViewModel viewModel) : base(viewModel)
        {
            // Loads the XAML and ties the view model to this window through the base constructor.
            InitializeComponent();
        }
    }
}
