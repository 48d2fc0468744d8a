using System.ComponentModel;

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// Defines a switch button which internally manages a <see cref="ITool"/>.
    /// </summary>
    public interface IToolSwitch : INotifyPropertyChanged
    {
        /// <summary>
        /// Setting IsActive switches the tool on or off; property changes let bound buttons follow
        /// it.
        /// </summary>
        ITool Tool { get; }

        bool IsActive { get; set; }
    }

    /// <summary>
    /// Defines a switch button which internally manages a <see cref="ITool"/>.
    /// </summary>
    /// <typeparam name="TContext">The type of the context.</typeparam>
    public interface IToolSwitch<in TContext> : IToolSwitch, INotifyPropertyChanged
    {

        /// <summary>
        /// The same tool typed for the context, so it can be attached to that context.
        /// </summary>
        new ITool<TContext> Tool { get; }
    }
}
