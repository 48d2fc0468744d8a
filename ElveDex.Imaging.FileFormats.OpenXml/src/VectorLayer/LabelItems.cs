/*
 * Flag set of items a label shows. Each item has its own bit, so items combine with bitwise OR;
 * for example, Area|Length is 0x12.
 */
using System;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    [Flags]
    public enum LabelItems : ulong
    {
        None = 0,
        Angle = 0x01,
        Area = 0x02,
        Distance = 0x04,
        Height = 0x08,
        Length = 0x010,
        Name = 0x20,
        Perimeter = 0x40,
        Radius = 0x80,
        Width = 0x100
    }
}
