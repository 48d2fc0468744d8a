/*
 * Writes a report into a Word package on the caller's stream. Create opens the package with an
 * empty body. Each AddImage or AddTable call then appends one paragraph or table to that body, in
 * call order, and Close disposes the package. Images arrive as bitmaps from a parameter, are
 * stored as image parts, are referenced inline by relationship id and are scaled to the page
 * width. Tables get a header row from the column captions and one row per data item, read by
 * reflection. All methods share the one package field, so Create must run first and Close last.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using ElveDex.Reports.Extentions;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.ReportItems;
using ElveDex.Reports.Units;
using CW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using P = DocumentFormat.OpenXml.Drawing.Pictures;
using A = DocumentFormat.OpenXml.Drawing;
using Image = ElveDex.Reports.ReportItems.Image;
using Table = ElveDex.Reports.ReportItems.Table;

namespace ElveDex.Reports.Builders
{
    internal class ReportBuilderWord : IReportBuilder
    {
        /// <summary>
        /// Opened by Create and null until then, so AddImage, AddTable and Close all need Create to
        /// have run.
        /// </summary>
        private WordprocessingDocument _doc;
        private List<ReportItem> items;
        private ParameterCollection parameters;

        /// <summary>
        /// Only the page width is read here, as both the maximum and the actual width of every
        /// inserted image.
        /// </summary>
        public PageSize PageSize { get; private set; } = PageSize.ISOA4;

        public void Create(Stream stream, List<ReportItem> items, ParameterCollection parameters)
        {
            this.items = items;
            this.parameters = parameters;

            // The package is created over the caller's stream and writes to it when it is disposed
            // in Close.
            _doc = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document);

            // Add a main document part. 
            MainDocumentPart mainPart = _doc.AddMainDocumentPart();

            // Create the document structure.
            mainPart.Document = new Document();
            // AddImage and AddTable append straight to this Body, so it must exist before either
            // of them runs.
            mainPart.Document.AppendChild(new Body());
        }

        public void Close()
        {
            // Disposing the package writes its parts to the stream given to Create, so this call
            // must follow every Add call.
            _doc.Dispose();
        }

        public Size<Twip> AddImage(Image image, Parameter source)
        {
            Twip maxWidth = PageSize.Width;
            // The parameter's value must be a Bitmap or the cast throws. A value provider receives
            // the page width as MaxImageWidth, while a plain Value ignores the options.
            Bitmap source_img = (Bitmap) source.GetValue(new ParameterImageValueProviderOptions()
            {
                MaxImageWidth = maxWidth
            });

            // Add image to the word file
            var imagePart = _doc.MainDocumentPart.AddImagePart(source_img.RawFormat.ToOpenXmlImagePartType());
            // The part type follows the bitmap's RawFormat, and the bytes are saved in that same
            // format so part type and content agree; a format other than PNG, JPEG or BMP throws
            // in the mapping above.
            var memoryStream = new MemoryStream();
            source_img.Save(memoryStream, source_img.RawFormat);
            // Save leaves the position at the end, so without this rewind FeedData would read
            // nothing.
            memoryStream.Position = 0;
            imagePart.FeedData(memoryStream);

            // Calculate image size
            Emu image_width, image_height;
            if (image.Size == null)
            {
                // Width is the page width in EMU, and height keeps the bitmap's aspect ratio: an
                // 800×600 bitmap at a width of 8,000,000 EMU gets 600 / 800 × 8,000,000 =
                // 6,000,000 EMU.
                image_width = (Emu) maxWidth;
                // Casting to double before dividing keeps the fraction; integer division would
                // give 0 for any image wider than it is tall.
                image_height = (Emu) (long) (source_img.Height / (double) source_img.Width * (long) image_width);
            }
            else
            {
                throw new System.NotImplementedException();
            }

            // Insert image in the document
            string relationshipId = _doc.MainDocumentPart.GetIdOfPart(imagePart);
            // Inline DrawingML picture: the Extent sets the displayed size, and the same values
            // are repeated in the picture's Transform2D so the two agree.
            var element =
                // Inline with text
                new Drawing(
                    new CW.Inline(
                        // 1. Set image size
                        new CW.Extent() {Cx = (long) image_width, Cy = (long) image_height},

                        new CW.EffectExtent() {LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L},

                        new CW.DocProperties() {Id = (UInt32Value) 1U, Name = "Picture 1"},

                        // 2. Lock the aspect ratio
                        new CW.NonVisualGraphicFrameDrawingProperties(
                            new A.GraphicFrameLocks() {NoChangeAspect = true}),

                        // 3. include a picture
                        new A.Graphic(
                            new A.GraphicData(
                                new P.Picture(
                                    // 3.1
                                    new P.NonVisualPictureProperties(
                                        new P.NonVisualDrawingProperties()
                                            {Id = (UInt32Value) 0U, Name = "New Bitmap Image"},
                                        new P.NonVisualPictureDrawingProperties()),

                                    // 3.2
                                    new P.BlipFill(
                                        // 3.2.1 image from the related image part
                                        new A.Blip(
                                            new A.BlipExtensionList(
                                                new A.BlipExtension() {Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}"})
                                        )
                                        {
                                            // Links the picture to the image part fed above
                                            // through its relationship id; without it the picture
                                            // has no data to show.
                                            Embed = relationshipId,
                                            CompressionState = A.BlipCompressionValues.Print
                                        },
                                        new A.Stretch(new A.FillRectangle())
                                    ),

                                    new P.ShapeProperties(
                                        new A.Transform2D(
                                            new A.Offset() {X = 0L, Y = 0L},
                                            new A.Extents() {Cx = (long) image_width, Cy = (long) image_height}),
                                        new A.PresetGeometry(new A.AdjustValueList()) {Preset = A.ShapeTypeValues.Rectangle}))
                            ) {Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture"})
                    ) /*inline*/
                    {
                        // Zero distances leave no gap between the inline picture and the
                        // surrounding text.
                        DistanceFromTop = (UInt32Value) 0U,
                        DistanceFromBottom = (UInt32Value) 0U,
                        DistanceFromLeft = (UInt32Value) 0U,
                        DistanceFromRight = (UInt32Value) 0U,
                        EditId = "50D07946"
                    });

            // Append image to body
            _doc.MainDocumentPart.Document.Body.AppendChild(
                new Paragraph(
                    new Run(
                        element
                    )));

            // The EMU size is converted back to twips, so callers get it in the same unit as the
            // page size.
            return new Size<Twip>((Twip) image_width, (Twip) image_height);
        }

        public Size<Twip> AddTable(Table table, Parameter source)
        {
            // Columns decide both the grid and the header row, so a table without them is rejected
            // before anything is added to the document.
            if (table.Columns == null || table.Columns.Length == 0)
                throw new System.ArgumentException("Missing table headers");

            // A null value gives a header-only table; any other value must be IEnumerable, and
            // each of its elements becomes one data row.
            var source_table = source.GetValue();
            var rows = source_table as System.Collections.IEnumerable;

            if (source_table != null && rows == null)
                throw new System.ArgumentException("Table data must be IEnumerable.");

            // Create a table.
            var t = new DocumentFormat.OpenXml.Wordprocessing.Table();

            // Set the table borders and width.
            var tblPr = CreateTableProperties();
            // Properties go first, then the grid, then the rows, which is the element order the
            // table schema expects.
            t.AppendChild(tblPr);

            // Make the table width 100% of the page width.
            var tblWidth = new TableWidth() {Width = "5000", Type = TableWidthUnitValues.Pct};
            // With type Pct the width counts fiftieths of a percent, so 5000 means 100%.
            tblPr.Append(tblWidth);


            // Add a TableGrid
            var tblGrid = new TableGrid();
            // Add a grid column for each table column
            for (int i = 0; i < table.Columns.Length; i++)
                tblGrid.AppendChild(new GridColumn());
            // The grid has one column per table column and no widths, so grid and cell counts stay
            // equal.
            t.AppendChild(tblGrid);
            // The header row holds one cell per column, with the caption in bold.
            var tr = new TableRow();
            foreach (var th in table.Columns)
            {
                var tc = new TableCell(
                    new Paragraph(
                        new Run(
                            new RunProperties(new Bold()),
                            new Text(th.Caption)
                        )
                    )
                );

                tr.Append(tc);
            }

            t.AppendChild(tr);

            // With no data, the header-only table is appended and an empty size is returned.
            if (rows == null)
            {
                _doc.MainDocumentPart.Document.Body.AppendChild(t);
                return new Size<Twip>();
            }

            // Each element must be non-null, because its runtime type is read for the property
            // lookups.
            foreach (var item in rows)
            {
                tr = new TableRow();

                var itype = item.GetType();

                foreach (var th in table.Columns)
                {
                    object value = null;
                    if (!string.IsNullOrEmpty(th.DataSource))
                    {
                        // DataSource must name a public property on the element's runtime type;
                        // for any other name GetProperty returns null and this call throws.
                        value = itype.GetProperty(th.DataSource).GetValue(item, null);
                    }

                    // Null values and columns without a DataSource become empty cells, so every
                    // row has exactly one cell per column.
                    var text = value != null ? value.ToString() : string.Empty;

                    var tc = new TableCell(
                        new Paragraph(
                            new Run(
                                new Text(text)
                            )
                        )
                    );

                    tr.Append(tc);
                }

                t.AppendChild(tr);
            }

            // The table is appended after any earlier items, which keeps the body in call order.
            _doc.MainDocumentPart.Document.Body.AppendChild(t);

            return new Size<Twip>();
        }

        private TableProperties CreateTableProperties()
        {
            // All outer and inner edges get single-line borders; border Size counts eighths of a
            // point, so 2 is a quarter point.
            return new TableProperties(
                new TableBorders(
                    new TopBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    },
                    new BottomBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    },
                    new LeftBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    },
                    new RightBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    },
                    new InsideHorizontalBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    },
                    new InsideVerticalBorder()
                    {
                        Val = new EnumValue<BorderValues>(BorderValues.Single),
                        Size = 2
                    })
            );
        }
    }
}
