/*
 * Exposes a settable callback to run on a double click.
 */
using System;

namespace ElveDex.Imaging.Controls
{
    public interface IDoubleClickAction
    {
        Action ActionByDoubleClick { get; set; }
    }
}
