/*
 * Renders image annotation items offscreen into a bitmap. Render builds a Canvas that holds an
 * ItemsControl, whose item templates come from a XAML resource dictionary. It lays the Canvas out
 * at the requested pixel size and draws it into a premultiplied BGRA RenderTargetBitmap.
 * Calibration and a selection-rendering flag reach the item templates through two inherited
 * attached properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Models;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging {
  public static class ExtraInfoItemsRenderer {
    /// <summary>
    /// Because this property inherits, every element below the one it is set on, including
    /// generated item templates, reads the same calibration.
    /// </summary>
    public static readonly DependencyProperty CalibrationProperty = DependencyProperty.
        RegisterAttached("Calibration", typeof (CalibrationModel), typeof (ExtraInfoItemsRenderer),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static CalibrationModel GetCalibration(DependencyObject obj) { return (CalibrationModel) obj.GetValue(CalibrationProperty); }

    public static void SetCalibration(DependencyObject obj, CalibrationModel value) {
      obj.SetValue(CalibrationProperty, value);
    }

    /// <summary>
    /// Defaults to true and inherits; CreateContainer sets it to false for the offscreen render.
    /// </summary>
    public static readonly DependencyProperty RenderSelectionProperty = DependencyProperty.
        RegisterAttached("RenderSelection", typeof (bool), typeof (ExtraInfoItemsRenderer),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

    public static bool GetRenderSelection(DependencyObject obj) { return (bool) obj.GetValue(RenderSelectionProperty); }

    public static void SetRenderSelection(DependencyObject obj, bool value) {
      obj.SetValue(RenderSelectionProperty, value);
    }

    public static BitmapSource Render(
        this IEnumerable<IImageExtraInfoUIElement> extraInfoItems,
        IImageEditorRenderOptions options,
        int pixelWidth, int pixelHeight, double dpi,
        CalibrationModel calibration)
    {
      RenderTargetBitmap renderBitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, dpi, dpi, PixelFormats.Pbgra32);
      UIElement container = CreateContainer (extraInfoItems, options, pixelWidth, pixelHeight, dpi, calibration);
      renderBitmap.Render (container);
      return renderBitmap;
    }

    private static UIElement CreateContainer (
        IEnumerable<IImageExtraInfoUIElement> extraInfoItems,
        IImageEditorRenderOptions options, int width, int height, double dpi,
        CalibrationModel calibration)
    {
      ItemsControl itemsControl = new ItemsControl();
      // The item template selector comes from a XAML resource dictionary packed in this assembly.
      var selector = new ResourceDictionary {Source = new Uri
          ("pack://application:,,,/ElveDex.Imaging;component/Themes/" +
           "ExtraInfoItemsControlsMapping.xaml", UriKind.RelativeOrAbsolute)};
      itemsControl.ItemTemplateSelector = (DataTemplateSelector)
          selector["ExtraInfoItemsTemplateSelectorRendering"];
      // Both properties are set on the ItemsControl so that, by inheritance, each generated item
      // sees the calibration and a false RenderSelection.
      SetCalibration (itemsControl, calibration);
      SetRenderSelection (itemsControl, false);
      Canvas topLevelCanvas = new Canvas();
      topLevelCanvas.Children.Add (itemsControl);
      extraInfoItems.ForEach (x => {
        // Scale bars are skipped unless the options ask for them to be burned in.
        if (x is ScaleBarModel && !options.BurnInScaleBar) return;
        if (!(x is ScaleBarModel)) {
          itemsControl.Items.Add (x);
          return;
        }
        // A scale bar is replaced by a rendering copy carrying the calibration unit and the DIPs
        // per unit, which is the reciprocal of the coefficient: a coefficient of 0.5 gives 2.
        ScaleBarModelRendering newScaleBar = new ScaleBarModelRendering ((ScaleBarModel) x);
        newScaleBar.MeasurementUnit = calibration.Unit;
        newScaleBar.DipPerUnit = 1/calibration.Coefficient;
        itemsControl.Items.Add (newScaleBar);
      });
      // RenderTargetBitmap scales DIPs by dpi/96, and this transform cancels that. At 300 dpi the
      // factor is 0.32, so a 1000-unit layout width becomes 320 DIPs, which fill the 1000 pixels.
      double dipToRender = 96/dpi;
      itemsControl.RenderTransform = new ScaleTransform(dipToRender, dipToRender);
      double realWith = width;
      double realHeight = height;
      Size finalSize = new Size (realWith, realHeight);
      var rect = new Rect(0, 0, realWith, realHeight);
      // The container is never shown in a window, so layout is run by hand at the pixel size
      // before RenderTargetBitmap draws it.
      itemsControl.Measure (finalSize);
      itemsControl.Arrange (rect);
      return topLevelCanvas;
    }
  }
}
