/*
 * Turns the shell's icon for a name into a WPF ImageSource. The two enums pick the flags and the
 * attribute passed to SHGetFileInfo. Because SHGFI_USEFILEATTRIBUTES is set, the shell judges by
 * the name and that attribute rather than by the disk. The icon handle it returns is copied into a
 * frozen bitmap and then destroyed, so the caller holds no native handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Common
{
    /// <summary>
    /// Gets the icon the Windows shell shows for a file or folder name. Only the name counts, so
    /// the file need not exist: "unknown" gives the icon of files without a known type.
    /// </summary>
    public static class IconHelper
    {
        public enum FileType
        {
            File,
            Directory
        }

        public enum IconSize
        {
            Small,
            Large
        }

        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Returns null when the shell has no icon for the name.
        /// </summary>
        public static ImageSource GetAssociatedIcon(string path, IconSize size, FileType type)
        {
            var info = new SHFILEINFO();
            // The size choice adds either the small-icon or the large-icon flag to the icon
            // request.
            var flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            var attributes = type == FileType.Directory ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;

            // The return value is not checked; success is judged only by whether an icon handle
            // came back.
            SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                // Int32Rect.Empty takes the whole icon at its own pixel size.
                var icon = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Freezing makes the bitmap read-only, so threads other than the creating one can
                // use it.
                icon.Freeze();
                return icon;
            }
            finally
            {
                // The bitmap is a copy, so the shell's icon handle is released here even when the
                // conversion throws; otherwise each call would leak one handle.
                DestroyIcon(info.hIcon);
            }
        }
    }
}
