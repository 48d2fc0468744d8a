// Stands in for AForge.Video.DirectShow's filter lookup. A machine without DirectShow lists no
// filter in any category and creates none.
using System;
using System.Collections;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string MonikerString { get; private set; }

        /// <summary>
        /// No moniker names a device here, so no filter object is created.
        /// </summary>
        public static object CreateFilter(string filterMoniker)
        {
            return null;
        }
    }

    public class FilterInfoCollection : CollectionBase
    {
        public FilterInfoCollection(Guid category)
        {
        }
    }
}
