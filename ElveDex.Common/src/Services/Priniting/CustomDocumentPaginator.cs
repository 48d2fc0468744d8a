/*
 * Feeds a single image to the WPF print system as pages. PrintableArea, Columns and Rows are all
 * recomputed from the current page size on each access. Each GetPage draws into a new
 * DrawingVisual, either scaling the whole image or clipping one slice of it. For example, a
 * 600×800 page with 50×50 margins gives a 500×700 area. A 1200×1000 image then needs 3 columns and
 * 2 rows, so NoScaling prints 6 pages.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Common.Services.Priniting
{
    /// <summary>
    /// Lays one image out on pages of the given size, inside margins of the given width (left and
    /// right) and height (top and bottom). FitOnPage scales the image to fit one page, keeping its
    /// aspect ratio; NoScaling prints it at its own size, cut into as many pages as it needs, row
    /// by row.
    /// </summary>
    public class CustomDocumentPaginator : DocumentPaginator
    {
        private readonly BitmapSource image;

        private readonly Size pageMargin;

        private readonly Scaling scaling;

        private Size pageSize;

        public CustomDocumentPaginator(BitmapSource image, Size pageSettings, Size pageMargin, Scaling scaling)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            this.image = image;
            this.pageSize = pageSettings;
            this.pageMargin = pageMargin;
            this.scaling = scaling;
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            // FitOnPage is always a single page, whatever the image size.
            get { return this.scaling == Scaling.FitOnPage ? 1 : this.Columns * this.Rows; }
        }

        public override Size PageSize
        {
            get { return this.pageSize; }
            // Setting a new size also changes the printable area, Columns, Rows and PageCount,
            // since they are all derived from it.
            set { this.pageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }

        private Rect PrintableArea
        {
            get
            {
                // The floor of 1 keeps the width and height positive when the margins take up the
                // whole page, so the divisions in Columns and Rows stay finite.
                return new Rect(
                    this.pageMargin.Width,
                    this.pageMargin.Height,
                    Math.Max(1, this.pageSize.Width - 2 * this.pageMargin.Width),
                    Math.Max(1, this.pageSize.Height - 2 * this.pageMargin.Height));
            }
        }

        private int Columns
        {
            // A partial strip still needs its own page: 1200 / 500 = 2.4 rounds up to 3. The
            // minimum of 1 covers a zero-width image.
            get { return Math.Max(1, (int)Math.Ceiling(this.image.Width / this.PrintableArea.Width)); }
        }

        private int Rows
        {
            get { return Math.Max(1, (int)Math.Ceiling(this.image.Height / this.PrintableArea.Height)); }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            var area = this.PrintableArea;
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                if (this.scaling == Scaling.FitOnPage)
                {
                    // The smaller ratio keeps the aspect ratio and may enlarge a small image. The
                    // result is placed at the top-left of the area.
                    var scale = Math.Min(area.Width / this.image.Width, area.Height / this.image.Height);
                    dc.DrawImage(this.image, new Rect(area.X, area.Y, this.image.Width * scale, this.image.Height * scale));
                }
                else
                {
                    // Pages run row by row: page 4 with 3 columns is column 1, row 1.
                    var column = pageNumber % this.Columns;
                    var row = pageNumber / this.Columns;
                    dc.PushClip(new RectangleGeometry(area));
                    // Shifting the image back by whole area sizes puts the wanted slice under the
                    // area, and the clip hides the rest. Page 4 draws the image at (-450, -650),
                    // which shows image x 500–1000 and y 700–1400.
                    dc.DrawImage(this.image, new Rect(area.X - column * area.Width, area.Y - row * area.Height, this.image.Width, this.image.Height));
                    dc.Pop();
                }
            }

            // The bleed box is the whole page and the content box is the printable area.
            return new DocumentPage(visual, this.pageSize, new Rect(this.pageSize), area);
        }
    }
}
