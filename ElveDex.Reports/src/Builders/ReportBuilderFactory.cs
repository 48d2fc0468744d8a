/*
 * Maps a format name to a new report builder. "excel" and "word" match case-sensitively, and any
 * other value, including null, throws NotImplementedException.
 */
using System;

namespace ElveDex.Reports.Builders
{
    internal class ReportBuilderFactory
    {
        internal static IReportBuilder GetBuilder(string format)
        {
            switch (format)
            {
                case "excel":
                    return new ReportBuilderExcel();
                case "word":
                    return new ReportBuilderWord();

                default:
                    throw new NotImplementedException($"Unknown report format '{format}'.");
            }
        }
    }
}
