using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace ElveDex.Common.ViewModels
{
    /// <summary>
    /// IRibbonTabViewModel.
    /// </summary>
    public interface IRibbonTabViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        string Title { get; }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        /// <value>The groups.</value>
        IList<object> Groups { get; }

        /// <summary>
        /// Gets or sets the visibility.
        /// </summary>
        /// <value>The visibility.</value>
        Visibility Visibility { get; set; }
    }
}
