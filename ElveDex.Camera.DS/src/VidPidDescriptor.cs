namespace ElveDex.Camera.DS
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The descriptor type to better describe camera.
    /// </summary>
    public class VidPidDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VidPidDescriptor" /> class.
        /// </summary>
        /// <param name="vid">The camera's VID (vendor id).</param>
        /// <param name="pid">The camera's PID (product id).</param>
        public VidPidDescriptor(ushort vid, ushort pid)
        {
            this.Vid = vid;
            this.Pid = pid;
        }

        /// <summary>
        /// Gets the VID (Vendor ID).
        /// </summary>
        /// <value>
        /// The VID (Vendor ID).
        /// </value>
        public ushort Vid { get; private set; }

        /// <summary>
        /// Gets the PID (Product ID).
        /// </summary>
        /// <value>
        /// The PID (Product ID).
        /// </value>
        public ushort Pid { get; private set; }

        /// <summary>
        /// Parses the specified VidPid descriptor from moniker string.
        /// </summary>
        /// <param name="monikerString">The moniker string.</param>
        /// <returns>Returns the VidPid descriptor object.</returns>
        /// <remarks>For example: "@device:pnp:\\?\usb#vid_045c&pid_076e&mi_00#6&17034458&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global"</remarks>
        /// <exception cref="System.FormatException">Thrown if failed to parse the moniker string.</exception>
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
        /// Tries to parse the specified VidPid descriptor from moniker string.
        /// </summary>
        /// <param name="monikerString">The moniker string.</param>
        /// <param name="descriptor">If parsing succeeds returns the VidPid descriptor object.</param>
        /// <returns>Returns true if parsing succeed otherwise returns false.</returns>
        /// <remarks>For example: "@device:pnp:\\?\usb#vid_045c&pid_076e&mi_00#6&17034458&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global"</remarks>
        public static bool TryParse(string monikerString, out VidPidDescriptor descriptor)
        {
            // The \W requires a non-word character before "vid_", such as '#' in the example
            // moniker. Exactly four hex digits per id always fit in a ushort, so Parse below
            // cannot overflow.
            Regex regex = new Regex(@"\Wvid_([\da-fA-F]{4})&pid_([\da-fA-F]{4})");
            var match = regex.Match(monikerString);
            if (match.Success)
            {
                descriptor = new VidPidDescriptor(
                    ushort.Parse(match.Groups[1].Value, NumberStyles.AllowHexSpecifier),
                    ushort.Parse(match.Groups[2].Value, NumberStyles.AllowHexSpecifier));

                return true;
            }

            // The out value is null on failure, so callers must check the return value before
            // using the descriptor.
            descriptor = null;
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The id pairs map one-to-one onto hash codes, for example Vid 0x045C and Pid 0x076E
            // give 0x045C076E. Vids of 0x8000 and above give negative hashes.
            return this.Vid << 16 | this.Pid;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>Returns true if the specified <see cref="System.Object" /> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var objAsDescriptor = obj as VidPidDescriptor;

            // Equality uses only Vid and Pid, matching GetHashCode, which the supported-camera
            // dictionary relies on for lookups.
            return objAsDescriptor != null && objAsDescriptor.Vid.Equals(this.Vid)
                   && objAsDescriptor.Pid.Equals(this.Pid);
        }
    }
}
