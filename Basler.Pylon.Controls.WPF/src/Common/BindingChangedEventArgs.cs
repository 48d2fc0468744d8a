using System;
using System.Windows;

namespace Basler.Pylon.Controls.WPF.Common
{

    /// <summary>
    /// Binding changed event arguments which holds DependencyPropertyChangedArgs
    /// in case that a binding has changed - linked to a new
    /// source/datacontext.
    /// </summary>
    public class BindingChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Ctor BindingChangedEventArgs
        /// </summary>
        /// <param name="e"></param>
        public BindingChangedEventArgs(DependencyPropertyChangedEventArgs e)
        { 
            // Keeps a copy of the struct, so handlers read Property, OldValue and NewValue exactly
            // as they were when the binding changed.
            this.EventArgs = e; 
        }
         /// <summary>
        /// Provides convenient access to EventArgs
        /// </summary>
        public DependencyPropertyChangedEventArgs EventArgs{ get; private set; }
    }
}
