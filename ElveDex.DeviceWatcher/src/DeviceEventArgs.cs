/*
 * Event arguments carrying the device-interface broadcast data for one arrival or removal; because
 * that type is a struct, each instance holds its own copy.
 */
using System;

namespace ElveDex.DeviceWatcher
{
    public class DeviceEventArgs : EventArgs
    {
        private readonly UsbNotification.DevBroadcastDeviceinterface deviceInterface;
        
        public UsbNotification.DevBroadcastDeviceinterface DeviceInterface
        {
            get { return deviceInterface; }
        }

        public DeviceEventArgs(UsbNotification.DevBroadcastDeviceinterface devInterface)
        {
            deviceInterface = devInterface;
        }
    }
}
