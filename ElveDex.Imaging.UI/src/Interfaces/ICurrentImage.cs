/*
 * Exposes the current image as a WriteableBitmap, and as an Rx subject that consumers can
 * subscribe to.
 */
using System.Reactive.Subjects;
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging.UI.Interfaces
{
    public interface ICurrentImage
    {
        WriteableBitmap GetImage();

        Subject<WriteableBitmap> GetBitmapObservable { get;}
    }
}
