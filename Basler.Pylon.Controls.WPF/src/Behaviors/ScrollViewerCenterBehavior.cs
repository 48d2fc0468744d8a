/*
 * Keeps a ScrollViewer scrolled to a fixed fraction of its content height whenever the content
 * size changes. Center is that fraction and defaults to 0.5, the middle. Each ScrollChanged event
 * with a nonzero extent change recomputes the vertical offset through CalculateOffset and scrolls
 * there.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Basler.Pylon.Controls.WPF.Common;

namespace Basler.Pylon.Controls.WPF.Behaviors
{
  class ScrollViewerCenterBehavior : Behavior<ScrollViewer>
  {
    public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(double), typeof(ScrollViewerCenterBehavior), new PropertyMetadata(0.5, CenterChanged));

    public double Center {
      get { return (double)GetValue(CenterProperty); }
      set { SetValue(CenterProperty, value); }
    }

    protected override void OnAttached()
    {
      base.AssociatedObject.ScrollChanged += new ScrollChangedEventHandler(scroll_ScrollChanged);
    }
    protected override void OnDetaching()
    {
      base.AssociatedObject.ScrollChanged -= new ScrollChangedEventHandler(scroll_ScrollChanged);
    }

    void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      var scroll = sender as ScrollViewer;
      // Plain user scrolling or a viewport resize with unchanged extent leaves the offset alone;
      // only extent growth or shrinkage re-centers.
      if (!e.ExtentWidthChange.Equals(0) || !e.ExtentHeightChange.Equals(0))
        scroll.ScrollToVerticalOffset(CalculateOffset(e.ExtentHeight,
                                                      e.ViewportHeight,
                                                      scroll.ScrollableHeight,
                                                      this.Center));
    }

    /// <summary>
    /// The offset is the scrollable distance times center: extent 1000, viewport 400 and center 0.5
    /// give 300.
    /// </summary>
    public static double CalculateOffset(double extent, double viewPort, double scrollBy, double center)
    {
      var offset = (extent - viewPort) * center;
      if (offset < 0)
      {
        // Content smaller than the viewport makes the product negative, so the offset falls back
        // to center times scrollBy, the viewer's ScrollableHeight.
        offset = center * scrollBy;
      }
      return offset;
    }

    static void CenterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (ScrollViewerCenterBehavior)d;
    }
  }
}
