using System.Windows;

namespace ElveDex.Common.Services
{
    /// <summary>
    /// Interface IAdornerService
    /// </summary>
    public interface IAdornerService
    {
        /// <summary>
        /// Adds the adorner.
        /// </summary>
        /// <param name="adorner">The element.</param>
        /// <param name="left">The left coordinate of the element.</param>
        /// <param name="top">The top coordinate of the element.</param>
        void AddAdorner(UIElement adorner, double left, double top);

        /// <summary>
        /// Removes the adorner.
        /// </summary>
        /// <param name="adorner">The element.</param>
        void RemoveAdorner(UIElement adorner);
    }

}
