/*
 * Holds a USB vendor and product id pair parsed from a device moniker string and gives it value
 * equality, so pairs can serve as dictionary keys.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ElveDex.Camera.ValneRa
{
    public class VidPidDescriptor
    {
        public VidPidDescriptor(UInt16 vid, UInt16 pid)
        {
            Vid = vid;
            Pid = pid;
        }

        public UInt16 Vid { get; private set; }

        public UInt16 Pid { get; private set; }

        #region public methods

        public static VidPidDescriptor Parse(string monikerString)
        {
            VidPidDescriptor descriptor;

            if (!TryParse(monikerString, out descriptor))
            {
                throw new FormatException("Can't parse moniker string.");
            }

            return descriptor;
        }

        /// <summary>
        /// Needs a non-word character right before a lowercase 'vid_' and exactly four hex digits
        /// for each id; '#vid_1A2B&amp;pid_0C3D' gives Vid 6699 and Pid 3133.
        /// </summary>
        public static bool TryParse(string monikerString, out VidPidDescriptor descriptor)
        {
            var regex = new Regex(@"\Wvid_([\da-fA-F]{4})&pid_([\da-fA-F]{4})");
            var match = regex.Match(monikerString);

            if (match.Success)
            {
                descriptor = new VidPidDescriptor(
                    UInt16.Parse(match.Groups[1].Value, NumberStyles.AllowHexSpecifier),
                    UInt16.Parse(match.Groups[2].Value, NumberStyles.AllowHexSpecifier));
                return true;
            }

            descriptor = null;
            return false;
        }

        #endregion

        #region Overrides

        public override int GetHashCode()
        {
            // Packs Vid into the upper 16 bits and Pid into the lower, so the example pair hashes
            // to 0x1A2B0C3D and distinct pairs never collide.
            return Vid << 0x10 | Pid;
        }

        public override bool Equals(object obj)
        {
            var descriptorObject = obj as VidPidDescriptor;

            if (descriptorObject != null)
            {
                return descriptorObject.Vid.Equals(Vid) && descriptorObject.Pid.Equals(Pid); 
            }

            return false;
        }

        #endregion
    }
}
