/*
 * Lays children out side by side in one row. The measure pass reports the children's combined
 * desired width, capped at the available width, and the height of the tallest child. The arrange
 * pass then stretches or shrinks every child's width by one common factor so the row exactly fills
 * the final width.
 */
namespace Basler.Pylon.Controls.WPF.Primitives
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;


    [DesignTimeVisible(false)]
    public class DynamicPanel : Panel
    {
        /// <summary>
        /// Each child keeps its desired height and is top-aligned at y 0. Its width is scaled by
        /// the common ratio.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var children = Children.OfType<UIElement>().ToList();

            if (children.Any())
            {
                double sum = children.Sum(x => x.DesiredSize.Width);
                // Ratio of final to desired width. Example: desired widths 40 and 60 in a final
                // width of 50 give 0.5, so the children get 20 and 30. If every desired width is
                // zero the ratio is taken as zero.
                double scale = sum > 0 ? finalSize.Width / sum : 0;

                double offset = 0;
                // Children go left to right in collection order, each starting where the previous
                // one ended. When the sum is positive, their widths add up to finalSize.Width.
                foreach (var child in children)
                {
                    double width = child.DesiredSize.Width * scale;
                    child.Arrange(new Rect(offset, 0, width, child.DesiredSize.Height));
                    offset += width;
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Every child is offered the whole available size rather than a share of it, so the sum of
        /// their desired widths can exceed what is available.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var children = Children.OfType<UIElement>().ToList();

            if (children.Any())
            {
                foreach (var child in children)
                {
                    child.Measure(availableSize);
                }

                double width = children.Sum(x => x.DesiredSize.Width);
                // Example: desired widths 40 and 60 with 80 available report 80. Arranged at that
                // width, each child is scaled by 0.8.
                width = System.Math.Min(width, availableSize.Width);

                double height = children.Max(x => x.DesiredSize.Height);

                return new Size(width, height);
            }
            else
                return base.MeasureOverride(availableSize);
        }
    }
}
