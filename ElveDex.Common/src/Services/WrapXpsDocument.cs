/*
 * Renders a bitmap into a temporary XPS document through Priniting.CustomDocumentPaginator. The
 * document stays open for callers until Dispose, which closes it and deletes the temporary files.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace ElveDex.Common.Services
{
    public class WrapXpsDocument : IDisposable
    {
        private readonly string tempPath;

        private readonly string reservedTempPath;

        public WrapXpsDocument(BitmapSource image, Size pageSettings, Size pageMargin, Scaling scaling)
        {
            // GetTempFileName creates an empty .tmp file to claim a unique name; the .xps path is
            // derived from that name, and Dispose deletes both files.
            reservedTempPath = Path.GetTempFileName();
            tempPath = reservedTempPath.Replace(".tmp", ".xps");
            // A file left at the .xps path is deleted so the document is written into a fresh
            // package.
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            var doc = new XpsDocument(tempPath, FileAccess.ReadWrite);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
            DocPaginator = new Priniting.CustomDocumentPaginator(image, pageSettings, pageMargin, scaling);

            writer.Write(DocPaginator);

            XpsDocument = doc;

        }

        public XpsDocument XpsDocument { get; private set; }

        public Priniting.CustomDocumentPaginator DocPaginator { get; private set; }

        public void Dispose()
        {
            if (XpsDocument != null)
            {
                XpsDocument.Close();
            }

            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            if (File.Exists(reservedTempPath))
            {
                File.Delete(reservedTempPath);
            }
        }
    }
}
