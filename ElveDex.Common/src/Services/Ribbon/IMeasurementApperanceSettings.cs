/*
 * Declares the font, font size, stroke color and stroke width settings for measurements, with
 * change notification through INotifyPropertyChanged. Each setting has a property, an Apply method
 * that takes a new value, and a Get...SelectedMeasurements query whose return type admits null.
 * IsAnySelectedMeasurement tells whether any measurement is selected.
 */
using System.Windows;
using System.Windows.Media;
using ElveDex.Common.ViewModels;

using System.ComponentModel;
using System.Windows.Input;
namespace ElveDex.Common.Services.Ribbon
{
    public interface IMeasurementApperanceSettings : INotifyPropertyChanged
    {
        FontFamily SelectedFontFamily { get; set; }
        /// <summary>
        /// The font size is an int here, while ApplyFontSize and DefaultOrSelectedFontSize use
        /// double.
        /// </summary>
        int SelectedFontSize { get; set; }
        Color StrokeColor { get; set; }
        double SelectedStrokeWidth { get; set; }
        bool IsFormatPainter { get; set; }
        ICommand FormatPainterCommand { get; set; }
        FontFamily DefaultOrSelectedFont { get; set; }
        double? DefaultOrSelectedFontSize { get; set; }
        bool IsScaleText { get; set; }
        void ApplyStrokeColor(Color color);
        void ApplyFontFamily(FontFamily fontFamily);
        void ApplyFontSize(double size);
        Color? GetColorSelectedMeasurements();
        FontFamily GetFontSelectedMeasurements();
        double? GetFontSizeSelectedMeasurements();
        double? GetStrokeWidthSelectedMeasurements();
        bool IsAnySelectedMeasurement();
        double? DefaultOrSelectedStrokeWidth { get; set; }
        void ApplyStrokeWidth(double width);
    }

}
