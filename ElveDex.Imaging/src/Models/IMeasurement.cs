/*
 * Read-only geometric values a measured shape exposes: size, area, perimeter, angle, radius,
 * length, distance and center point.
 */
using System.Windows;
using System.Windows.Controls;
 
namespace ElveDex.Imaging.Models
{
    public interface IMeasurement
    {
        double Width { get; }
        double Height { get; }

        double Area { get; }
        double Perimeter { get; }
        double Angle { get; }
        double Radius { get; }

        double Length { get; }
        double Distance { get; }

        Point Center { get; }
    }
}
