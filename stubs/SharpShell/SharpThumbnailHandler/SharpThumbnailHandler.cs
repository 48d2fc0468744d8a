// Stands in for SharpShell's SharpThumbnailHandler: the host contract of a thumbnail handler.
// Explorer initializes it with the item's stream (kept as a ComStream) and asks for a thumbnail;
// the handler's bitmap goes back as an HBITMAP. Errors are logged to standard error.
using System;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using SharpShell.Helpers;
using SharpShell.Interop;

namespace SharpShell.SharpThumbnailHandler
{
    public abstract class SharpThumbnailHandler : IInitializeWithStream, IThumbnailProvider
    {
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);

        protected ComStream SelectedItemStream { get; private set; }

        protected abstract Bitmap GetThumbnailImage(uint width);

        protected void LogError(string message, Exception exception)
        {
            Console.Error.WriteLine(message + " " + exception);
        }

        void IInitializeWithStream.Initialize(IStream pstream, uint grfMode)
        {
            SelectedItemStream = new ComStream(pstream);
        }

        int IThumbnailProvider.GetThumbnail(uint cx, out IntPtr phbmp, out WTS_ALPHATYPE pdwAlpha)
        {
            phbmp = IntPtr.Zero;
            pdwAlpha = WTS_ALPHATYPE.WTSAT_UNKNOWN;
            using (Bitmap bitmap = GetThumbnailImage(cx))
            {
                if (bitmap == null)
                    return E_FAIL;
                phbmp = bitmap.GetHbitmap();
                pdwAlpha = Image.IsAlphaPixelFormat(bitmap.PixelFormat) ? WTS_ALPHATYPE.WTSAT_ARGB : WTS_ALPHATYPE.WTSAT_RGB;
                return S_OK;
            }
        }
    }
}
