using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ElveDex.DropTarget
{
    /// <summary>
    /// The OLE drop target through which the shell hands dropped data to a registered COM server.
    /// </summary>
    [ComImport]
    [Guid("00000122-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTarget
    {
        void DragEnter([In] IDataObject pDataObj, [In] uint grfKeyState, [In] Point pt, [In, Out] ref uint pdwEffect);

        void DragOver([In] uint grfKeyState, [In] Point pt, [In, Out] ref uint pdwEffect);

        void DragLeave();

        void Drop([In] IDataObject pDataObj, [In] uint grfKeyState, [In] Point pt, [In, Out] ref uint pdwEffect);
    }

    /// <summary>
    /// The screen point of a drag (Win32 POINTL).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;
    }
}
