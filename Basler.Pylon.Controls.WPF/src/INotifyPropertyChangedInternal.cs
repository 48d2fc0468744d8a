using System.ComponentModel;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Change notification of the internal tree items and groups.
    /// </summary>
    internal interface INotifyPropertyChangedInternal : INotifyPropertyChanged
    {
    }
}
