/*
 * Describes a camera by moniker, serial number, VidPidDescriptor and name, plus a comparer that
 * matches descriptors on VidPidDescriptor alone.
 */
using System.Collections.Generic;

namespace ElveDex.Camera.ValneRa
{
    public struct CamDescriptor
    {
        public string MonikerString { get; private set; }

        public string SerialNumber { get; private set; }

        public VidPidDescriptor VidPidDescriptor { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Chaining to this() zero-initialises the struct so the auto-property setters may run in
        /// the constructor.
        /// </summary>
        public CamDescriptor(string monikerString, string serialNumber, VidPidDescriptor vidPidDescriptor, string name) : this()
        {
            MonikerString = monikerString;
            SerialNumber = serialNumber;
            VidPidDescriptor = vidPidDescriptor;
            Name = name;
        }
    }

    public class CamDescriptorEqualityComparer : IEqualityComparer<CamDescriptor>
    {
        /// <summary>
        /// Serial number, moniker and name are ignored, so two identical models compare equal and a
        /// set would keep one.
        /// </summary>
        public bool Equals(CamDescriptor x, CamDescriptor y)
        {
            return x.VidPidDescriptor.Equals(y.VidPidDescriptor);
        }

        public int GetHashCode(CamDescriptor obj)
        {
            return obj.VidPidDescriptor.GetHashCode();
        }
    }
}
