/*
 * Reads and writes single video capture properties through IKsPropertySet by building the request
 * structure in unmanaged memory. Each call fills a KsPropertyVideoProcAmp with the set GUID and
 * property ID, copies it into a global buffer, and passes that buffer twice: whole, as the
 * property instance, and from just past the identifier header, as the data region. The enum
 * overloads only cast to int and forward to the int-ID versions. A failed Get or Set is turned
 * into an exception by DsError.
 */
using DirectShowLib;
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.DS
{
    // https://sourceforge.net/p/directshownet/discussion/155118/thread/1b953dc9/

    public static class IKsPropertySetExtentions
    {
        public static int GetValue(this IKsPropertySet @this, Guid propertySetId, int propertyId)
        {
            // This struct serves camera control IDs as well, since KsPropertyCameraControl has the
            // same fields and the same 40-byte size.
            KsPropertyVideoProcAmp property = new KsPropertyVideoProcAmp();
            property.Property.Set = propertySetId;
            property.Property.Id = propertyId;

            // Marshal.SizeOf honours Size = 40, so length is 40. KsIdentifier is a 16-byte Guid
            // plus two ints, 24 bytes, which leaves 40 - 24 = 16 bytes of data after the header.
            int length = Marshal.SizeOf(property);
            IntPtr ptr = Marshal.AllocHGlobal(length);
            int identifierLength = Marshal.SizeOf(typeof(KsIdentifier));

            Marshal.StructureToPtr(property, ptr, false);

            int bytesReturned;
            // The data pointer lies inside the same buffer, at ptr + 24. Whatever the driver
            // writes there is therefore picked up when the whole struct is read back from ptr.
            DsError.ThrowExceptionForHR(@this.Get(
                    propertySetId,
                    propertyId,
                    IntPtr.Add(ptr, identifierLength),
                    length - identifierLength,
                    ptr,
                    length,
                    out bytesReturned
                    ));
            KsPropertyVideoProcAmp value = (KsPropertyVideoProcAmp)Marshal.PtrToStructure(ptr, typeof(KsPropertyVideoProcAmp));

            // The buffer is freed only after PtrToStructure has copied its contents into the
            // managed value.
            Marshal.FreeHGlobal(ptr);

            return value.Value;
        }
        
        public static int GetValue(this IKsPropertySet @this, Guid propertySetId, KsPropertyVidCapVideoProcAmp property)
        {
            return @this.GetValue(propertySetId, (int)property);
        }
        
        public static int GetValue(this IKsPropertySet @this, Guid propertySetId, KsPropertyVidCapCameraControl property)
        {
            return @this.GetValue(propertySetId, (int)property);
        }

        public static void SetValue(this IKsPropertySet @this, Guid propertySetId, int propertyId, int value, int flags)
        {
            KsPropertyVideoProcAmp property = new KsPropertyVideoProcAmp();
            property.Property.Set = propertySetId;
            property.Property.Id = propertyId;

            // Value and Flags sit after the header, so they reach the driver through the data
            // pointer as well as inside the instance buffer.
            property.Flags = flags;
            property.Value = value;

            int length = Marshal.SizeOf(property);
            IntPtr ptr = Marshal.AllocHGlobal(length);
            int identifierLength = Marshal.SizeOf(typeof(KsIdentifier));
            Marshal.StructureToPtr(property, ptr, false);

            DsError.ThrowExceptionForHR(@this.Set(
                    propertySetId,
                    propertyId,
                    IntPtr.Add(ptr, identifierLength),
                    length - identifierLength,
                    ptr,
                    length
                    ));

            Marshal.FreeHGlobal(ptr);
        }
        
        public static void SetValue(this IKsPropertySet @this, Guid propertySetId, KsPropertyVidCapVideoProcAmp property, int value, KsPropertyVideoProcAmpFlags flags = KsPropertyVideoProcAmpFlags.Manual)
        {
            @this.SetValue(propertySetId, (int)property, value, (int)flags);
        }
        
        public static void SetValue(this IKsPropertySet @this, Guid propertySetId, KsPropertyVidCapCameraControl property, int value, KsPropertyCameraControlFlags flags = KsPropertyCameraControlFlags.Manual)
        {
            @this.SetValue(propertySetId, (int)property, value, (int)flags);
        }
    }

    public class KsNodeTypes
    {
        public static readonly Guid VideoProcessing = new Guid("DFF229E5-F70F-11D0-B917-00A0C9223196");
    }

    /// <summary>
    /// GUIDs of the video capture property sets, passed as propertySetId to the extension methods
    /// above.
    /// </summary>
    public class PropertySetIds
    {
        public static readonly Guid VidCapCameraControl = new Guid("C6E13370-30AC-11d0-A18C-00A0C9118956");
        public static readonly Guid VidCapVideoControl = new Guid("6a2e0670-28e4-11d0-a18c-00a0c9118956");
        public static readonly Guid VidCapVideoProcAmp = new Guid("C6E13360-30AC-11d0-A18C-00A0C9118956");
    }


    /// <summary>
    /// Header at the start of every property request. The methods above set Set and Id and leave
    /// Flags at zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KsIdentifier
    {
        [MarshalAs(UnmanagedType.Struct)]
        public Guid Set;
        public int Id;
        public int Flags;
    }

    /// <summary>
    /// Declared with the same fields and size as KsPropertyVideoProcAmp, which the methods above
    /// use for every property ID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct KsPropertyCameraControl
    {
        [MarshalAs(UnmanagedType.Struct)]  public KsIdentifier Property;
        public int Value;
        public int Flags;
        public KSPropertySupport Capabilities;
    }

    /// <summary>
    /// Absolute is zero, so OR-ing it with Auto or Manual changes nothing; Relative is a separate
    /// bit.
    /// </summary>
    public enum KsPropertyCameraControlFlags
    {
        Auto = 0x0001,
        Manual = 0x0002,
        Absolute = 0x0000,
        Relative = 0x0010
    }

    public enum KsPropertyVidCapCameraControl
    {
        /// <summary>
        /// Cast to int and passed as propertyId by the camera control overloads.
        /// </summary>
        AutoExposurePriority = 19
    }

    public enum KsPropertyVidCapVideoProcAmp
    {
        Brightness = 0,
        Contrast = 1,
        Hue = 2,
        Saturation = 3,
        Sharpness = 4,
        Gamma = 5,
        Colorenable = 6,
        Whitebalance = 7,
        BacklightCompensation = 8,
        Gain = 9,

        DigitalMultiplier = 10,
        DigitalMultiplierLimit = 11,
        WhitebalanceComponent = 12, // Must use combo ID CC(".4.").
        PowerlineFrequency = 13     
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public struct KsPropertyVideoProcAmp
    {
        [MarshalAs(UnmanagedType.Struct)]  public KsIdentifier Property;
        public int Value;
        public int Flags;
        public KSPropertySupport Capabilities;
    }

    public enum KsPropertyVideoProcAmpFlags
    {
        /// <summary>
        /// Cast to int and passed as the flags argument; Manual is the default in SetValue.
        /// </summary>
        Auto = 0x0001,
        Manual = 0x0002
    }

    public enum VideoProcAmpPowerLineFrequency
    {
        Disabled = 0,
        Frequency50Hz = 1,
        Frequency60Hz = 2
    }
}
