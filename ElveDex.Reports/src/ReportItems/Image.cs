/*
 * Report item for a picture; the constructor tags it as ReportItemType.Image.
 */
using System;
using System.Xml.Serialization;

namespace ElveDex.Reports.ReportItems
{
    [Serializable]
    public class Image : ReportItem
    {
        public Image()
        {
            this.ItemType = ReportItemType.Image;
        }
    }
}
