/*
 * Report item for a table. Columns give each header caption and, through DataSource, the property
 * read from every data row; the constructor tags the item as a table.
 */
using System;
using System.Xml.Serialization;

namespace ElveDex.Reports.ReportItems
{
    [Serializable]
    public class Table : ReportItem
    {
        public TableColumn[] Columns { get; set; }

        public Table()
        {
            this.ItemType = ReportItemType.Table;
        }
    }

    public class TableColumn
    {
        public string Caption { get; set; }
        public string DataSource { get; set; }
        public CellValueType ColumnType { get; set; }
    }
}

namespace ElveDex.Reports
{
    public enum CellValueType
    {
        String,
        Number
    }
}
