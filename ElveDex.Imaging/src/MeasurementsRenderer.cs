/*
 * Draws a set of measurement models into a bitmap of a given pixel size. A template selector
 * loaded from a XAML resource dictionary chooses each item's data template. Two inherited attached
 * properties carry the calibration and a selection-drawing flag from the ItemsControl down to
 * every generated item, where the templates can read them. CreateContainer builds and lays out the
 * element tree, and Render draws it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Models;
using ElveDex.Imaging.Models;
namespace ElveDex.Imaging
{
    public static class MeasurementsRenderer
    {
        /// <summary>
        /// Inherits makes a value set on an ancestor visible on every descendant unless one
        /// overrides it. The default is null.
        /// </summary>
        public static readonly DependencyProperty CalibrationProperty = DependencyProperty.RegisterAttached("Calibration",
            typeof (CalibrationModel), typeof (MeasurementsRenderer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static CalibrationModel GetCalibration(DependencyObject obj)
        {
            return (CalibrationModel) obj.GetValue(CalibrationProperty);
        }

        public static void SetCalibration(DependencyObject obj, CalibrationModel value)
        {
            obj.SetValue(CalibrationProperty, value);
        }

        /// <summary>
        /// Defaults to true. CreateContainer sets it to false on the ItemsControl, so the whole
        /// generated tree inherits false.
        /// </summary>
        public static readonly DependencyProperty RenderSelectionProperty = DependencyProperty.RegisterAttached("RenderSelection",
            typeof (bool), typeof (MeasurementsRenderer), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetRenderSelection(DependencyObject obj)
        {
            return (bool) obj.GetValue(RenderSelectionProperty);
        }

        public static void SetRenderSelection(DependencyObject obj, bool value)
        {
            obj.SetValue(RenderSelectionProperty, value);
        }

        public static BitmapSource Render(IEnumerable<GraphicPrimitiveModelBase> measurements, int pixelWidth, int pixelHeight, double dpi, CalibrationModel calibration)
        {
            // The container comes back already measured and arranged, because RenderTargetBitmap
            // draws elements at their current layout.
            var returnValue = new RenderTargetBitmap(pixelWidth, pixelHeight, dpi, dpi, PixelFormats.Pbgra32);
            var container = CreateContainer(measurements, pixelWidth, pixelHeight, dpi, calibration);
            returnValue.Render(container);
            return returnValue;
        }

        private static UIElement CreateContainer(IEnumerable<GraphicPrimitiveModelBase> measurements, int width, int height, double dpi, CalibrationModel calibration)
        {
            var items = new ItemsControl();
            // Loaded from this assembly's component resources on every call. The cast expects the
            // MeasurementTemplateSelector entry to be a DataTemplateSelector.
            var rd = new ResourceDictionary { Source = new System.Uri("pack://application:,,,/ElveDex.Imaging;component/Themes/ItemsControlMeasurementMapping.xaml", System.UriKind.RelativeOrAbsolute) };
            items.ItemTemplateSelector = (DataTemplateSelector)rd["MeasurementTemplateSelector"];
            // Set on the ItemsControl so the generated items inherit them, with selection drawing
            // turned off for the exported image.
            SetCalibration(items, calibration);
            SetRenderSelection(items, false);
            var returnValue = new Canvas();
            returnValue.Children.Add(items);
            measurements.ForEach(x => items.Items.Add(x));
            var ratio = 96/dpi;
            items.RenderTransform = new ScaleTransform(ratio, ratio);
            // The layout size is in image pixel units. For example, 1000 px at 192 dpi stays
            // 1000 units, and the scale transform brings it to 500, which fills the bitmap.
            var w = (double) width;
            var h = (double) height;
            var size = new Size(w, h);
            var rect = new Rect(0, 0, w, h);
            items.Measure(size);
            items.Arrange(rect);
            return returnValue;
        }
    }
}
