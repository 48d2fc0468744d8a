/*
 * Adorner bound to a graphic primitive model, with a primary flag and Move.
 */
using System.Windows;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Controls
{
    public interface IAdorner
    {
        GraphicPrimitiveModelBase AdornedElementModel { get; }

        bool IsPrimary { get; set; }

        void Move();
    }
}
