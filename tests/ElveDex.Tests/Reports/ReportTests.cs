/*
 * Builds a report with an image parameter and a table parameter of two rows and renders it through
 * Build as "word" or "excel". The output is reopened with the Open XML SDK to check table cells,
 * images and the rows they occupy. Further cases cover a format Build does not know, the
 * exceptions raised for bad data source names, and the conversion of column indexes to spreadsheet
 * names.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using ElveDex.Reports;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.ReportItems;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace ElveDex.Tests.Reports
{
    public class ReportTests
    {
        /// <summary>
        /// The table columns' DataSource values name these properties; Length is typed as a number
        /// column.
        /// </summary>
        public class Row
        {
            public string Name { get; set; }
            public double Length { get; set; }
        }

        private static Report CreateReport()
        {
            var report = new Report();
            // The picture is produced by a provider delegate when asked for, while the rows are
            // given directly as Value.
            report.Parameters.Add(new Parameter { Name = "picture", ValueProvider = options => CreatePng() });
            report.Parameters.Add(new Parameter { Name = "rows", Value = new[] { new Row { Name = "L1", Length = 12.5 }, new Row { Name = "L2", Length = 3 } } });
            report.Items.Add(new ElveDex.Reports.ReportItems.Image { DataSourceName = "picture" });
            report.Items.Add(new Table
            {
                DataSourceName = "rows",
                Columns = new[]
                {
                    new TableColumn { Caption = "Name", DataSource = "Name", ColumnType = CellValueType.String },
                    new TableColumn { Caption = "Length", DataSource = "Length", ColumnType = CellValueType.Number }
                }
            });
            return report;
        }

        /// <summary>
        /// The bitmap is saved as PNG and reloaded from those bytes, so the image the report gets
        /// has PNG as its format; the second stream stays open because a GDI+ Bitmap reads from its
        /// stream for its whole life.
        /// </summary>
        private static Bitmap CreatePng()
        {
            using (var bitmap = new Bitmap(20, 10))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return new Bitmap(new MemoryStream(stream.ToArray()));
            }
        }

        [Fact]
        public void Word_report_holds_the_table_and_the_image()
        {
            var stream = new MemoryStream();
            // Build writes into the stream; the document is then opened on a copy of its bytes, so
            // the stream's position does not matter.
            CreateReport().Build("word", stream);

            using (var document = WordprocessingDocument.Open(new MemoryStream(stream.ToArray()), false))
            {
                var rows = document.MainDocumentPart.Document.Body.Descendants<W.TableRow>()
                    .Select(r => r.Elements<W.TableCell>().Select(c => c.InnerText).ToArray()).ToArray();
                Assert.Equal(new[] { "Name", "Length" }, rows[0]);
                // The expected number is formatted with the current culture, matching the cell
                // text produced under the same culture.
                Assert.Equal(new[] { "L1", 12.5.ToString() }, rows[1]);
                // Three rows: the header and the two data rows; the image adds no table row.
                Assert.Equal(3, rows.Length);
                Assert.Single(document.MainDocumentPart.ImageParts);
                Assert.Equal("image/png", document.MainDocumentPart.ImageParts.First().ContentType);
            }
        }

        [Fact]
        public void Excel_report_holds_the_table_below_the_image()
        {
            var stream = new MemoryStream();
            CreateReport().Build("excel", stream);

            using (var document = SpreadsheetDocument.Open(new MemoryStream(stream.ToArray()), false))
            {
                var sheet = document.WorkbookPart.WorksheetParts.Single();
                var strings = document.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>().Select(s => s.InnerText).ToArray();
                var rows = sheet.Worksheet.Descendants<X.Row>().ToArray();
                // Header cells hold indexes into the shared string table, so their text is looked
                // up there.
                var header = rows[0].Elements<X.Cell>().Select(c => strings[int.Parse(c.CellValue.Text)]).ToArray();
                Assert.Equal(new[] { "Name", "Length" }, header);
                // The header does not start at row 1 because the image is placed above the table.
                Assert.True(rows[0].RowIndex.Value > 1);
                var first = rows[1].Elements<X.Cell>().ToArray();
                // The data row's name is read straight from CellValue, so it is not a shared
                // string index like the header cells.
                Assert.Equal("L1", first[0].CellValue.Text);
                Assert.Equal(X.CellValues.Number, first[1].DataType.Value);
                Assert.Equal(12.5.ToString(), first[1].CellValue.Text);
                // The table range covers the header and both data rows: a header at row 12 gives
                // "A12:B14".
                Assert.Equal($"A{rows[0].RowIndex.Value}:B{rows[0].RowIndex.Value + 2}", sheet.TableDefinitionParts.Single().Table.Reference.Value);
                Assert.Single(sheet.DrawingsPart.ImageParts);
            }
        }

        [Fact]
        public void Excel_report_holds_two_images_and_two_tables_one_below_the_other()
        {
            var report = CreateReport();
            report.Items.Add(new ElveDex.Reports.ReportItems.Image { DataSourceName = "picture" });
            report.Items.Add(new Table
            {
                DataSourceName = "rows",
                Columns = new[] { new TableColumn { Caption = "Again", DataSource = "Name", ColumnType = CellValueType.String } }
            });
            var stream = new MemoryStream();
            report.Build("excel", stream);

            using (var document = SpreadsheetDocument.Open(new MemoryStream(stream.ToArray()), false))
            {
                var sheet = document.WorkbookPart.WorksheetParts.Single();
                var strings = document.WorkbookPart.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>().Select(s => s.InnerText).ToArray();
                // Header rows are told apart by their first cell being a shared string; the first
                // data cell is not stored that way.
                var headers = sheet.Worksheet.Descendants<X.Row>().Where(r => r.Elements<X.Cell>().First().DataType.Value == X.CellValues.SharedString)
                    .Select(r => string.Join(",", r.Elements<X.Cell>().Select(c => strings[int.Parse(c.CellValue.Text)]))).ToArray();
                Assert.Equal(new[] { "Name,Length", "Again" }, headers);
                // Six distinct row indexes: two headers plus four data rows, so the second table
                // starts below the first instead of overlapping it.
                Assert.Equal(6, sheet.Worksheet.Descendants<X.Row>().Select(r => r.RowIndex.Value).Distinct().Count());
                Assert.Equal(2, sheet.TableDefinitionParts.Select(t => t.Table.Name.Value).Distinct().Count());
                Assert.Equal(2, sheet.DrawingsPart.ImageParts.Count());
                // Both tables sit in a single TableParts element of the worksheet.
                Assert.Single(sheet.Worksheet.Elements<X.TableParts>());
                // The SDK's own validator must find nothing wrong in the workbook.
                Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(document).Select(e => e.Description));
            }
        }

        [Theory]
        [InlineData("pdf")]
        public void Unknown_format_is_refused(string format)
        {
            // "pdf" is not one of the formats Build handles, so it throws NotImplementedException.
            Assert.Throws<System.NotImplementedException>(() => CreateReport().Build(format, new MemoryStream()));
        }

        [Fact]
        public void Table_errors_are_reported()
        {
            var report = CreateReport();
            ((Table)report.Items[1]).Columns[0].DataSource = "Missing";
            // A column whose DataSource names no property of Row ends in a NullReferenceException
            // when the word report is built.
            Assert.Throws<System.NullReferenceException>(() => report.Build("word", new MemoryStream()));

            report = CreateReport();
            // A table whose DataSourceName matches no parameter fails with KeyNotFoundException.
            report.Items[1].DataSourceName = "unknown";
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => report.Build("word", new MemoryStream()));
        }

        /// <summary>
        /// Indexes start at 0: 25 is the 26th column, "Z"; 26 one-letter names plus 676 two-letter
        /// names make 702, so 702 is the first three-letter name, "AAA".
        /// </summary>
        [Theory]
        [InlineData(25u, "Z")]
        [InlineData(702u, "AAA")]
        public void Column_names_count_like_a_spreadsheet(uint index, string name)
        {
            Assert.Equal(name, ElveDex.Reports.Builders.ReportBuilderExcel.TranslateColumnIndexToName(index));
        }
    }
}
