/*
 * COM-visible drop target that turns files dropped on it into an open-files request for the
 * application. DragEnter, DragOver and DragLeave do nothing and leave pdwEffect as passed in. Drop
 * resolves the command-line service and passes the dropped file list as Options.OpenFiles, the
 * same route used for command-line options.
 */
using Catel.IoC;
using ElveDex.CommandLine;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ElveDex.DropTarget
{
    [Guid("71C40BC8-AEC2-425D-B532-57E7B8D731B6")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ElveDex.DropTarget.FileDropTarget")]
    public class FileDropTarget : IDropTarget
    {
        #region IDropTarget implementation

        public void DragEnter(IDataObject pDataObj, uint grfKeyState, Point pt, ref uint pdwEffect)
        {
        }

        public void DragOver(uint grfKeyState, Point pt, ref uint pdwEffect) { }

        public void DragLeave() { }

        public void Drop(IDataObject pDataObj, uint grfKeyState, Point pt, ref uint pdwEffect) 
        {
            // Resolved on each drop, so the service must already be registered in
            // ServiceLocator.Default by then.
            var commandLineService = Catel.IoC.ServiceLocator.Default.ResolveType<ICommandLineService>();

            commandLineService.ApplyOptions(new Options { OpenFiles = DataObjectExtensions.GetFileList(pDataObj).ToArray() } );
        }
        #endregion
    }
}
