using System.ComponentModel;
using System.Windows.Input;

namespace ElveDex.Common.ViewModels
{
    /// <summary>
    /// Interface IRibbonBackstageButtonViewModel
    /// </summary>
    public interface IRibbonBackstageButtonViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        bool IsVisible { get; }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        ICommand Command { get; }

        /// <summary>
        /// Gets the command parameter.
        /// </summary>
        /// <value>The command parameter.</value>
        object CommandParameter { get; }
    }
}
