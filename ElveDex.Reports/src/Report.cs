/*
 * Collects report items and named parameters, then renders them to a stream through a builder
 * chosen by format name; Build creates the output, adds each item in list order, then closes it.
 */
using System;
using System.IO;
using ElveDex.Reports.Builders;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.ReportItems;

namespace ElveDex.Reports
{
    public class Report
    {
        public Report()
        {
            Parameters = new ParameterCollection();
            Items = new System.Collections.Generic.List<ReportItem>();
        }

        public ParameterCollection Parameters { get; private set; }
        public System.Collections.Generic.List<ReportItem> Items { get; private set; }

        public void Build(string format, Stream stream)
        {
            // The builder is picked by format string and gets the full item and parameter sets
            // before any single item is added.
            var builder = ReportBuilderFactory.GetBuilder(format);
            builder.Create(stream, Items, Parameters);
            foreach (var item in Items)
            {
                // Each item is paired with the parameter keyed by its data source name.
                var itemParameter = Parameters[item.DataSourceName];
                switch (item.ItemType)
                {
                    case ReportItemType.Image:
                        builder.AddImage((Image)item, itemParameter);
                        break;
                    case ReportItemType.Table:
                        builder.AddTable((Table)item, itemParameter);
                        break;
                    default:
                        // Only Image and Table items are handled; any other type throws here, so
                        // Close is never reached.
                        throw new NotImplementedException(string.Format("Unknown report item type '{0}'", item.ItemType));
                }
            }

            builder.Close();
        }
    }
}
