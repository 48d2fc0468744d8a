/*
 * Describes a capture device by moniker string, serial number, VidPidDescriptor and name, and
 * supplies a comparer that treats two descriptors as equal when their VidPidDescriptor values are
 * equal.
 */
using System;
using System.Collections.Generic;

namespace ElveDex.Camera.DS
{
    public struct CamDescriptor
    {
        public string MonikerString { get; private set; }
        public string SerialNumber { get; private set; }
        public VidPidDescriptor VidPidDescriptor { get; private set; }
        public string Name { get; private set; }

        public CamDescriptor(string monikerString, string serialNumber, VidPidDescriptor vidPidDescriptor, string name) : this()
        {
            this.MonikerString = monikerString;
            this.SerialNumber = serialNumber;
            this.VidPidDescriptor = vidPidDescriptor;
            this.Name = name;
        }
    }

    public class CamDescriptorEqualityComparer : IEqualityComparer<CamDescriptor>
    {
        /// <summary>
        /// Moniker, serial number and name are ignored, so two cameras with the same
        /// VidPidDescriptor count as duplicates; for example, Distinct with this comparer keeps
        /// only the first of them.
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
