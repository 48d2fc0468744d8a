/*
 * Writes a report into a stream as a spreadsheet workbook with a single sheet, placing items one
 * below another. Create must run first: it opens the package and writes the workbook, the one
 * worksheet and an empty stylesheet, and the Add methods then write into that first worksheet.
 * AddTable writes a table definition, a header row whose captions sit in the shared string part,
 * and data rows read from each item's properties by reflection. AddImage stores each bitmap in one
 * drawings part shared by all images. Both Add methods advance currentRowIndex so the next table
 * starts lower down, and Close disposes the package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ElveDex.Reports.Extentions;
using ElveDex.Reports.ReportItems;
using ElveDex.Reports.Units;
using A = DocumentFormat.OpenXml.Drawing;
using Table = ElveDex.Reports.ReportItems.Table;
using TableColumn = ElveDex.Reports.ReportItems.TableColumn;
using DW = DocumentFormat.OpenXml.Drawing.Spreadsheet;

namespace ElveDex.Reports.Builders
{
    public class ReportBuilderExcel : IReportBuilder
    {
        /// <summary>
        /// Serves both as the sheet's default row height and as the divisor that turns an image's
        /// height in points into a number of rows.
        /// </summary>
        private readonly Point defaultRowHeight = new Point(15);
        /// <summary>
        /// Every image is drawn at this width, with its height following the bitmap's aspect ratio.
        /// It is also passed to the image provider as the largest width it should return.
        /// </summary>
        private readonly Twip desiredImageWidth = new Twip(9354);

        /// <summary>
        /// One-based row where the next table's header goes. It only ever grows, so rows are
        /// appended to SheetData in ascending order.
        /// </summary>
        private uint currentRowIndex = 1;
        private SpreadsheetDocument package;
        private List<ReportItem> items;
        private Parameters.ParameterCollection parameters;

        /// <summary>
        /// Must be called before AddImage, AddTable or Close, since they all use package. The items
        /// are read here only to size the columns.
        /// </summary>
        public void Create(Stream stream, List<ReportItem> items, Parameters.ParameterCollection parameters)
        {
            this.items = items;
            this.parameters = parameters;
            package = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook);
            CreateEmptyDocument(package);
        }

        /// <summary>
        /// Builds the part tree the Add methods rely on: workbook, one worksheet with an empty
        /// SheetData, the sheet entry that links them, and a stylesheet with no styles.
        /// </summary>
        private void CreateEmptyDocument(SpreadsheetDocument document)
        {
            WorkbookPart part = document.AddWorkbookPart();
            part.Workbook = new Workbook();

            WorksheetPart worksheetPart = part.AddNewPart<WorksheetPart>();
            // With no Table among the items no column widths are written. All columns up to the
            // widest table get width 21.
            uint maximumTableColumns = (uint)items.OfType<Table>().Select(x => x.Columns.Length).DefaultIfEmpty(0).Max();
            Columns columns = new Columns(
                new Column
                {
                    Min = 1,
                    Max = maximumTableColumns,
                    Width = 21,
                    CustomWidth = true
                }
            );
            worksheetPart.Worksheet = new Worksheet();
            // Worksheet children must keep schema order (sheetFormatPr, cols, sheetData, then
            // drawing and tableParts), so these are appended before SheetData and the later parts
            // are added after it.
            worksheetPart.Worksheet.Append(new SheetFormatProperties { DefaultRowHeight = (double)defaultRowHeight, CustomHeight = true });
            // A Column with Max 0 would cover no column, so the element is only written when some
            // table has columns.
            if (maximumTableColumns > 0)
            {
                worksheetPart.Worksheet.Append(columns);
            }
            worksheetPart.Worksheet.Append(new SheetData());
            Sheets sheets = document.WorkbookPart.Workbook.AppendChild<Sheets>(new Sheets());
            // The sheet entry links the worksheet part into the workbook through its relationship
            // id.
            Sheet sheet = new Sheet
            {
                Id = document.WorkbookPart.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = "Sheet1"
            };
            sheets.AppendChild(sheet);

            WorkbookStylesPart stylePart = part.AddNewPart<WorkbookStylesPart>();
            stylePart.Stylesheet = new Stylesheet();
            document.WorkbookPart.Workbook.Save();
        }

        /// <summary>
        /// Embeds the parameter's bitmap at image.Location, or at the sheet's top-left when no
        /// location is given, and advances currentRowIndex past it. It returns a default Size
        /// rather than the image's extent.
        /// </summary>
        public Size<Twip> AddImage(Image image, Parameters.Parameter source)
        {
            SpreadsheetDocument document = package;

            WorksheetPart worksheetPart = document.WorkbookPart.WorksheetParts.FirstOrDefault();
            if (worksheetPart == null)
            {
                throw new NullReferenceException("WorksheetPart in null");
            }
            // The drawings part is registered under the worksheet's own relationship id, and the
            // Drawing element below points at that same id. Later images share that part.
            DrawingsPart drawingsPart = worksheetPart.DrawingsPart;
            if (drawingsPart == null)
            {
                drawingsPart = worksheetPart.AddNewPart<DrawingsPart>(document.WorkbookPart.GetIdOfPart(worksheetPart));
                drawingsPart.WorksheetDrawing = new DW.WorksheetDrawing();

                Drawing drawing = new Drawing();
                drawing.Id = document.WorkbookPart.GetIdOfPart(worksheetPart);
                // The drawing element must come before tableParts. When no table exists yet, the
                // reference child is null and InsertBefore appends it at the end.
                worksheetPart.Worksheet.InsertBefore(drawing, worksheetPart.Worksheet.Elements<TableParts>().FirstOrDefault());
            }

            // The cast requires the provider to return a System.Drawing.Bitmap for these options.
            var bitmap = (System.Drawing.Bitmap)source.GetValue(new Parameters.ParameterImageValueProviderOptions
            {
                MaxImageWidth = desiredImageWidth
            });
            // The part type comes from the bitmap's own format, and the bitmap is saved in that
            // same format, so the stored bytes match the declared type.
            ImagePart imagePart = drawingsPart.AddImagePart(bitmap.RawFormat.ToOpenXmlImagePartType());
            using (MemoryStream memorystream = new MemoryStream())
            {
                bitmap.Save(memorystream, bitmap.RawFormat);
                // FeedData reads from the current position, so the stream is rewound after Save
                // leaves it at the end.
                memorystream.Position = 0;
                imagePart.FeedData(memorystream);
            }

            var nonVisualDrawingProperties = new DW.NonVisualDrawingProperties
            {
                Id = (uint)drawingsPart.ImageParts.Count(),
                Name = "Picture 1"
            };

            var pictureLocks = new A.PictureLocks
            {
                NoChangeAspect = true,
                NoChangeArrowheads = true
            };

            var nonVisualPictureDrawingProperties = new DW.NonVisualPictureDrawingProperties
            {
                PictureLocks = pictureLocks
            };

            var nonVisualPictureProperties = new DW.NonVisualPictureProperties
            {
                NonVisualDrawingProperties = nonVisualDrawingProperties,
                NonVisualPictureDrawingProperties = nonVisualPictureDrawingProperties
            };

            var pictureStretch = new A.Stretch
            {
                FillRectangle = new A.FillRectangle()
            };

            var blipFill = new DW.BlipFill();
            var blip = new A.Blip
            {
                Embed = drawingsPart.GetIdOfPart(imagePart),
                CompressionState = A.BlipCompressionValues.Print
            };

            blipFill.Blip = blip;
            blipFill.SourceRectangle = new A.SourceRectangle();
            blipFill.AppendChild(pictureStretch);

            var transform2D = new A.Transform2D();
            var offset = new A.Offset { X = 0, Y = 0 };
            transform2D.Offset = offset;
            // The height keeps the bitmap's proportions. For example, an 800×600 bitmap gets a
            // height of 600/800 = 0.75 of the fixed width, truncated to whole EMUs.
            var size = new Size<Emu>
            {
                Width = (Emu)desiredImageWidth,
                Height = (Emu)((long)((double)bitmap.Height / bitmap.Width * (long)(Emu)desiredImageWidth))
            };

            var extents = new A.Extents
            {
                Cx = (long)size.Width,
                Cy = (long)size.Height
            };
            transform2D.Extents = extents;
            var shapeProperties = new DW.ShapeProperties()
            {
                BlackWhiteMode = A.BlackWhiteModeValues.Auto,
                Transform2D = transform2D
            };

            var presetGeometry = new A.PresetGeometry()
            {
                Preset = A.ShapeTypeValues.Rectangle,
                AdjustValueList = new A.AdjustValueList()
            };
            shapeProperties.AppendChild(presetGeometry);
            shapeProperties.AppendChild(new A.NoFill());
            var picture = new DW.Picture
            {
                NonVisualPictureProperties = nonVisualPictureProperties,
                BlipFill = blipFill,
                ShapeProperties = shapeProperties
            };

            // Location is converted to EMUs, the unit used for offsets in the drawing layer.
            Point<Emu> location = image.Location != null ? new Point<Emu>((Emu)image.Location.X, (Emu)image.Location.Y) : new Point<Emu>((Emu)0L, (Emu)0L);

            var position = new DW.Position
            {
                X = (long)location.X,
                Y = (long)location.Y
            };

            var extent = new DW.Extent
            {
                Cx = extents.Cx,
                Cy = extents.Cy
            };

            // An absolute anchor places the picture by offset from the sheet's origin rather than
            // by cell. The picture and then ClientData follow position and extent in the order the
            // schema expects.
            var anchor = new DW.AbsoluteAnchor
            {
                Position = position,
                Extent = extent
            };
            anchor.AppendChild(picture);
            anchor.AppendChild(new DW.ClientData());
            var worksheetDrawing = drawingsPart.WorksheetDrawing;
            worksheetDrawing.AppendChild(anchor);
            // The drawing part's XML is saved explicitly, because the anchor was added to its tree
            // after the part was created.
            worksheetDrawing.Save(drawingsPart);
            document.WorkbookPart.Workbook.Save();

            // Rows skipped are the image's bottom edge in points divided by the row height, plus
            // one, truncated. For example, Y = 0 and a height of 150 pt give 150 / 15 + 1 = 11
            // rows.
            currentRowIndex += (uint)(((double)(Point)location.Y + (double)(Point)size.Height) / (double)defaultRowHeight + 1);

            return new Size<Twip>();
        }

        /// <summary>
        /// Places a table at currentRowIndex, starting in column A. A null data value gives a
        /// header-only table, a non-null value that is not enumerable throws, and a table without
        /// columns throws before anything is written.
        /// </summary>
        public Size<Twip> AddTable(Table table, Parameters.Parameter source)
        {
            if (table.Columns == null || table.Columns.Length == 0)
            {
                throw new ArgumentException("Missing table headers");
            }

            object tableData = source.GetValue(null);

            System.Collections.IEnumerable dataItems = tableData as System.Collections.IEnumerable;
            if (tableData != null && dataItems == null)
            {
                throw new ArgumentException("Table data must be IEnumerable.");
            }

            SpreadsheetDocument document = package;
            int rowsCount = 0;
            if (dataItems != null)
            {
                // The data is enumerated once here to count it and again in FillTable, so the
                // source must allow a second enumeration.
                rowsCount = dataItems.Cast<object>().Count();
            }

            AddEmptyTable(document, table, rowsCount, currentRowIndex, 1);
            FillTable(document, table, dataItems, currentRowIndex, 1);
            // Skips the header and the data rows, keeping at least one data row. For example, 3
            // rows starting at row 1 use rows 1–4 and the next table starts at row 5, while 0 rows
            // reserve rows 1–2 and move to row 3.
            currentRowIndex += (uint)Math.Max(rowsCount, 1) + 1;
            document.WorkbookPart.Workbook.Save();
            return new Size<Twip>();
        }

        /// <summary>
        /// Registers a table definition part for the range, links it from the worksheet's
        /// TableParts, writes the header row and adds the captions to the shared strings. FillTable
        /// writes the data rows afterwards.
        /// </summary>
        private void AddEmptyTable(SpreadsheetDocument document, Table table, int rowsCount, uint startRowIndex, uint startColumnIndex)
        {
            WorksheetPart worksheetPart = document.WorkbookPart.WorksheetParts.FirstOrDefault();
            TableDefinitionPart tableDefinitionPart = worksheetPart.AddNewPart<TableDefinitionPart>();

            // All tables share one TableParts element, and each table is numbered by its
            // position in the sheet.
            uint tableNumber = (uint)worksheetPart.TableDefinitionParts.Count();
            TableParts tableParts1 = worksheetPart.Worksheet.Elements<TableParts>().FirstOrDefault();
            TablePart tablePart1 = new TablePart() { Id = worksheetPart.GetIdOfPart(tableDefinitionPart) };

            if (tableParts1 == null)
            {
                tableParts1 = new TableParts();
                worksheetPart.Worksheet.Append(tableParts1);
            }
            tableParts1.Append(tablePart1);
            // Count is kept equal to the number of TablePart children after every append.
            tableParts1.Count = (uint)tableParts1.Elements<TablePart>().Count();

            uint columnCount = (uint)table.Columns.Length;
            uint startColumnIndexNormalized = startColumnIndex - 1;
            // The table range must include at least one row below the header, so an empty table
            // still covers one blank data row.
            if (rowsCount == 0)
            {
                rowsCount = 1;
            }
            // With start column 1 (normalized to 0), 3 columns, start row 5 and 2 data rows, this
            // gives "A5:C7".
            string tableReference = $"{TranslateColumnIndexToName(startColumnIndexNormalized)}{startRowIndex}:{TranslateColumnIndexToName(startColumnIndexNormalized + columnCount - 1)}{startRowIndex + rowsCount}";

            DocumentFormat.OpenXml.Spreadsheet.Table worksheetTable = new DocumentFormat.OpenXml.Spreadsheet.Table
            {
                Id = tableNumber,
                Name = $"Table{tableNumber}",
                DisplayName = $"Table{tableNumber}",
                Reference = tableReference,
                TotalsRowShown = false
            };
            tableDefinitionPart.Table = worksheetTable;

            AutoFilter autoFilter1 = new AutoFilter { Reference = tableReference };
            // Table columns are appended in the loop below. Count is set up front to the column
            // count the loop produces.
            TableColumns tableColumns = new TableColumns { Count = columnCount };

            TableStyleInfo tableStyleInfo1 = new TableStyleInfo()
            {
                Name = "TableStyleLight15",
                ShowFirstColumn = false,
                ShowLastColumn = false,
                ShowRowStripes = false,
                ShowColumnStripes = false
            };

            worksheetTable.Append(autoFilter1);
            worksheetTable.Append(tableColumns);
            worksheetTable.Append(tableStyleInfo1);

            // All tables share one shared string part, and each call appends this table's
            // captions. The header cells below refer to them by their index in that part.
            SharedStringTablePart sharedStringTablePart = document.WorkbookPart.SharedStringTablePart;
            if (sharedStringTablePart == null)
            {
                sharedStringTablePart = document.WorkbookPart.AddNewPart<SharedStringTablePart>();
                sharedStringTablePart.SharedStringTable = new SharedStringTable();
            }
            SharedStringTable sharedStringTable = sharedStringTablePart.SharedStringTable;
            uint firstStringIndex = (uint)sharedStringTable.Elements<SharedStringItem>().Count();
            // Captions are not deduplicated, so Count and UniqueCount both grow by exactly the
            // number of columns.
            sharedStringTable.Count = firstStringIndex + columnCount;
            sharedStringTable.UniqueCount = firstStringIndex + columnCount;

            var headersRow = new Row
            {
                RowIndex = startRowIndex
            };

            SheetData sheetData = worksheetPart.Worksheet.Elements<SheetData>().First();

            sheetData.Append(headersRow);
            // Cell letters use the zero-based column index, which TranslateColumnIndexToName
            // expects.
            uint columnNumber = startColumnIndexNormalized;
            uint fieldNumber = 0;
            foreach (TableColumn column in table.Columns)
            {
                var textCell = new Cell
                {
                    CellReference = $"{TranslateColumnIndexToName(columnNumber)}{startRowIndex}",
                    DataType = CellValues.SharedString,
                };
                var textCellValue = new CellValue
                {
                    Text = (firstStringIndex + fieldNumber).ToString()
                };
                textCell.Append(textCellValue);
                headersRow.Append(textCell);

                SharedStringItem sharedStringItem = new SharedStringItem();
                Text text1 = new Text()
                {
                    Text = column.Caption
                };

                sharedStringItem.Append(text1);
                sharedStringTable.Append(sharedStringItem);

                // Table column ids are one-based, and each column is named after its caption.
                DocumentFormat.OpenXml.Spreadsheet.TableColumn tableColumn1 = new DocumentFormat.OpenXml.Spreadsheet.TableColumn() { Id = fieldNumber + 1, Name = column.Caption };
                tableColumns.Append(tableColumn1);
                columnNumber++;
                fieldNumber++;
            }
        }

        /// <summary>
        /// Writes one row per item directly under the header row that AddEmptyTable wrote. Each
        /// cell gets the text of the property named by the column's DataSource.
        /// </summary>
        private void FillTable(SpreadsheetDocument document, Table table, System.Collections.IEnumerable dataItems, uint startRowIndex, uint startColumnIndex)
        {
            SheetData sheetData = document.WorkbookPart.WorksheetParts.FirstOrDefault().Worksheet.Elements<SheetData>().First();

            uint rowIndex = startRowIndex + 1;
            // A null source writes no rows, leaving the reserved row of the table range empty.
            foreach (var it in dataItems ?? new object[0])
            {
                var dataRow = new Row { RowIndex = rowIndex };

                // The type is taken from each item, so items of different types are each read
                // through their own properties.
                System.Type itemType = it.GetType();
                uint columnNumber = startColumnIndex - 1;
                foreach (TableColumn column in table.Columns)
                {
                    // Only Number columns get a numeric cell type. Every other column type is
                    // written as a string, and the value text is written the same way in both
                    // cases.
                    CellValues valueType = CellValues.String;
                    switch (column.ColumnType)
                    {
                        case CellValueType.String:
                            valueType = CellValues.String;
                            break;

                        case CellValueType.Number:
                            valueType = CellValues.Number;
                            break;

                        default:
                            valueType = CellValues.String;
                            break;
                    }

                    var cell = new Cell
                    {
                        CellReference = $"{TranslateColumnIndexToName(columnNumber)}{rowIndex}",
                        DataType = valueType
                    };

                    object valueObject = null;
                    // An empty DataSource leaves the cell blank. A name that matches no public
                    // property makes GetProperty return null, and the call then throws.
                    if (!string.IsNullOrEmpty(column.DataSource))
                    {
                        valueObject = itemType.GetProperty(column.DataSource).GetValue(it, null);
                    }

                    // A null property value becomes an empty cell text.
                    string value = valueObject != null ? valueObject.ToString() : string.Empty;

                    CellValue cellValue = new CellValue { Text = value };
                    cell.Append(cellValue);

                    dataRow.Append(cell);

                    columnNumber++;
                }
                // AddTable advances currentRowIndex past the table once it is filled, so the next
                // table starts below it.
                rowIndex++;
                sheetData.Append(dataRow);
            }

            document.WorkbookPart.Workbook.Save();
        }

        /// <summary>
        /// Disposing the package writes the parts to the stream. Nothing happens if Create was
        /// never called.
        /// </summary>
        public void Close()
        {
            if (package != null)
            {
                package.Dispose();
            }
        }

        /// <summary>
        /// Converts a zero-based column index to its letters in bijective base 26. For example, 0
        /// gives "A" and 25 gives "Z", while 26 has quotient 1, so it becomes
        /// TranslateColumnIndexToName(0) + "A" = "AA". Likewise 702 gives "AA" + "A" = "AAA".
        /// </summary>
        public static string TranslateColumnIndexToName(uint index)
        {
            uint quotient = index / 26;
            if (quotient > 0)
            {
                return TranslateColumnIndexToName(quotient - 1) + ((char)((index % 26) + 65)).ToString();

            }
            return ((char)((index % 26) + 65)).ToString();
        }
    }
}
