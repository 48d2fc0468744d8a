/*
 * Routed event arguments that also carry the measurement model concerned.
 */
using System.Windows;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging
{
    public class MeasurementRoutedEventArgs : RoutedEventArgs
    {
        public MeasurementModelBase Measurement { get; set; }
    }
}
