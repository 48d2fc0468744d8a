// Stands in for the Windows API Code Pack's shell property system (ShellObject, ShellPropertyCollection):
// the System.Media / System.Video properties of a video file, read from the header of an AVI file
// (avih, the first 'vids' strh and its strf); any other file has no values.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellObject(string parsingName)
        {
            Properties = new ShellProperties(AviHeader.Read(parsingName));
        }

        public ShellProperties Properties { get; }

        public static ShellObject FromParsingName(string parsingName)
        {
            return new ShellObject(parsingName);
        }

        /// <summary>
        /// Empty in this stub, since nothing native is held; the Code Pack's ShellObject releases
        /// its native shell item here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ShellProperties
    {
        internal ShellProperties(AviHeader avi)
        {
            System = new ShellPropertySystem(avi);
        }

        public ShellPropertySystem System { get; }
    }

    public class ShellPropertySystem
    {
        internal ShellPropertySystem(AviHeader avi)
        {
            Media = new PropertySystemMedia(avi);
            Video = new PropertySystemVideo(avi);
        }

        public PropertySystemMedia Media { get; }

        public PropertySystemVideo Video { get; }
    }

    public class PropertySystemMedia
    {
        internal PropertySystemMedia(AviHeader avi)
        {
            // 100-nanosecond units.
            Duration = new ShellProperty<ulong?>("System.Media.Duration",
                avi == null || avi.Rate == 0 ? (ulong?)null : (ulong)avi.Length * (ulong)avi.Scale * 10000000UL / (ulong)avi.Rate);
        }

        public ShellProperty<ulong?> Duration { get; }
    }

    public class PropertySystemVideo
    {
        internal PropertySystemVideo(AviHeader avi)
        {
            // Frames per 1000 seconds, bits per second.
            FrameRate = new ShellProperty<uint?>("System.Video.FrameRate", avi == null || avi.Scale == 0 ? (uint?)null : (uint)(avi.Rate * 1000L / avi.Scale));
            EncodingBitrate = new ShellProperty<uint?>("System.Video.EncodingBitrate", avi == null ? (uint?)null : (uint)Math.Min(avi.MaxBytesPerSec * 8L, uint.MaxValue));
            FrameWidth = new ShellProperty<uint?>("System.Video.FrameWidth", avi == null ? (uint?)null : (uint)avi.Width);
            FrameHeight = new ShellProperty<uint?>("System.Video.FrameHeight", avi == null ? (uint?)null : (uint)Math.Abs(avi.Height));
            FourCC = new ShellProperty<uint?>("System.Video.FourCC", avi == null ? (uint?)null : avi.Handler);
        }

        public ShellProperty<uint?> FrameRate { get; }

        public ShellProperty<uint?> EncodingBitrate { get; }

        public ShellProperty<uint?> FrameWidth { get; }

        public ShellProperty<uint?> FrameHeight { get; }

        public ShellProperty<uint?> FourCC { get; }

        internal IEnumerable<IShellProperty> All
        {
            get { return new IShellProperty[] { FrameRate, EncodingBitrate, FrameWidth, FrameHeight, FourCC }; }
        }
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public interface IShellProperty
    {
        string CanonicalName { get; }

        object ValueAsObject { get; }
    }

    public class ShellProperty<T> : IShellProperty
    {
        internal ShellProperty(string canonicalName, T value)
        {
            CanonicalName = canonicalName;
            Value = value;
        }

        public string CanonicalName { get; }

        public T Value { get; }

        public object ValueAsObject
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// The video properties that hold a value for the file at the given path.
    /// </summary>
    public class ShellPropertyCollection : ReadOnlyCollection<IShellProperty>, IDisposable
    {
        /// <summary>
        /// Unlike the Code Pack, whose collection holds every property the file's property store
        /// reports, this holds only the five video properties, and only those with a value.
        /// </summary>
        public ShellPropertyCollection(string path)
            : base(new List<IShellProperty>())
        {
            var video = ShellObject.FromParsingName(path).Properties.System.Video;
            foreach (var property in video.All)
            {
                if (property.ValueAsObject != null)
                {
                    Items.Add(property);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
