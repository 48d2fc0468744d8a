using System;
using System.Xml.Serialization;
using ElveDex.Reports.Units;

namespace ElveDex.Reports.ReportItems
{
    /// <summary>
    /// Specifies report item type.
    /// </summary>
    public enum ReportItemType
    {
        /// <summary>
        /// NULL item
        /// </summary>
        None,
        Image,
        Table
    }

    /// <summary>
    /// Reporl item.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof (Image))]
    [XmlInclude(typeof (Table))]
    public class ReportItem
    {
        /// <summary>
        /// Type tag set by each subclass; a plain ReportItem keeps None.
        /// </summary>
        public ReportItemType ItemType { get; set; }
        public Point<Twip> Location { get; set; }
        /// <summary>
        /// Word images require this to be null.
        /// </summary>
        public Size<Twip> Size { get; set; }
        public string DataSourceName { get; set; }
    }
}
