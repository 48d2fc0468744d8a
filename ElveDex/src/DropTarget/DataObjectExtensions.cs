/*
 * Reads file paths out of a COM data object. It asks for a CF_HDROP HGLOBAL medium, gets the file
 * count and then each path from DragQueryFile, and releases the medium afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace ElveDex.DropTarget
{
    public static class DataObjectExtensions
    {
        private const short CF_HDROP = 15;

        /// <summary>
        /// The paths of the files held by the data object (clipboard format CF_HDROP); none when it
        /// holds no files.
        /// </summary>
        public static IList<string> GetFileList(IDataObject dataObject)
        {
            var files = new List<string>();
            var format = new FORMATETC
            {
                cfFormat = CF_HDROP,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = TYMED.TYMED_HGLOBAL
            };

            // QueryGetData returns S_OK (0) only when the format is available; any other result
            // returns the empty list.
            if (dataObject.QueryGetData(ref format) != 0)
            {
                return files;
            }

            STGMEDIUM medium;
            dataObject.GetData(ref format, out medium);
            try
            {
                // An index of uint.MaxValue makes DragQueryFile return the number of files instead
                // of copying a path.
                var count = DragQueryFile(medium.unionmember, uint.MaxValue, null, 0);
                for (uint i = 0; i < count; i++)
                {
                    // With a null buffer, DragQueryFile returns the path length without the
                    // terminating null, hence the +1.
                    var path = new StringBuilder((int)DragQueryFile(medium.unionmember, i, null, 0) + 1);
                    DragQueryFile(medium.unionmember, i, path, (uint)path.Capacity);
                    files.Add(path.ToString());
                }
            }
            finally
            {
                // The medium is released in finally so that it is freed even when reading a path
                // throws.
                ReleaseStgMedium(ref medium);
            }

            return files;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, uint cch);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);
    }
}
