/*
 * Builder contract: Create opens output on a stream, AddImage and AddTable each append one item
 * and return its size in twips, and Close finishes. OutputFormat holds string keys for the two
 * formats.
 */
using System.Collections.Generic;
using System.IO;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.ReportItems;
using ElveDex.Reports.Units;

namespace ElveDex.Reports
{
    public interface IReportBuilder
    {
        void Create(Stream stream, List<ReportItem> items, ParameterCollection parameters);
        void Close();

        Size<Twip> AddImage(Image image, Parameter source);
        Size<Twip> AddTable(Table table, Parameter source);
    }

    public static class OutputFormat
    {
        public const string WordDocument = "word";
        public const string ExcelWorkbook = "excel";
    }
}
