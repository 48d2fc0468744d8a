/*
 * Immutable pairing of a device name with its kind of change; the internal constructor limits
 * creation to this assembly.
 */
namespace ElveDex.DeviceWatcher
{
    public class DeviceChangeInfo
    {
        public DeviceChangeEvent ChangeEvent { get; private set; }
        public string DeviceName { get; private set; }

        internal DeviceChangeInfo(string deviceName, DeviceChangeEvent changeEvent)
        {
            DeviceName = deviceName;
            ChangeEvent = changeEvent;
        }
    }
}
