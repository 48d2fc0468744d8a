using System;
using System.Runtime.InteropServices;

namespace ElveDex.DeviceWatcher
{
    public static class UsbNotification
    {
        public const Int32 DbtDevicearrival = 0x8000; // system detected a new device
        public const Int32 DbtDeviceremovecomplete = 0x8004; // device is gone
        public const UInt32 WmDevicechange = 0x0219; // device change event
        /// <summary>
        /// Device type value marking a notice that carries a DevBroadcastDeviceinterface rather
        /// than a bare header.
        /// </summary>
        public const Int32 DbtDevtypDeviceinterface = 5;
        private static readonly Guid GuidDevinterfaceUsbDevice =
                new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED"); // USB devices

        /// <summary>
        /// Field order and sizes must match the native layout, since the struct is copied to and
        /// from unmanaged memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DevBroadcastDeviceinterface
        {
            internal Int32 Size;
            internal Int32 DeviceType;
            internal Int32 Reserved;
            internal Guid ClassGuid;
            /// <summary>
            /// The name is read inline as a fixed buffer of 255 characters; longer names are cut at
            /// that length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string Name;
        }

        /// <summary>
        /// Common leading fields of every broadcast; read first to learn which full struct follows.
        /// </summary>
        internal struct DevBroadcastHdr
        {
            internal Int32 Size;
            internal Int32 DeviceType;
            internal Int32 Reserved;
        }

        // Registers an window (given its handle) to recieve notifications when USB devices are attached or removed.
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter,
                                                                Int32 flags);

        // Unregisters an window (given its handle) from recieving further device notifications.
        [DllImport("user32.dll")]
        private static extern Boolean UnregisterDeviceNotification(IntPtr handle);


        /// <summary>
        /// Returns the notification handle, or IntPtr.Zero when registration fails; the caller owns
        /// the handle and must unregister it.
        /// </summary>
        public static IntPtr RegisterUsbDeviceNotification(IntPtr windowHandle, Guid deviceClassGuid)
        {
            var devBroadcastDeviceInterface = new DevBroadcastDeviceinterface
            {
                DeviceType = DbtDevtypDeviceinterface,
                Reserved = 0,
                ClassGuid = deviceClassGuid,
                Name = ""
            };

            // Size must be set after the struct is built, since the system checks it against the
            // filter type.
            devBroadcastDeviceInterface.Size = Marshal.SizeOf(devBroadcastDeviceInterface);

            // Allocate memory for the buffer that stores the structure's information
            var devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceInterface.Size);

            // The buffer is freed whether or not registration succeeds, so no unmanaged memory
            // stays behind.
            try
            {
                // Copy the DEV_BROADCAST_DEVICEINTERFACE structure to the buffer
                Marshal.StructureToPtr(devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);

                // Flags 0 means the recipient is a window handle.
                var result = RegisterDeviceNotification(windowHandle, devBroadcastDeviceInterfaceBuffer, 0);

                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
            }
        }

        // A wrapper function for RegisterUsbDeviceNotification to register to USB device notifications.
        public static IntPtr RegisterUsbDeviceNotification(IntPtr windowHandle)
        {
            // Watches every USB device interface rather than one class.
            return RegisterUsbDeviceNotification(windowHandle, GuidDevinterfaceUsbDevice);
        }

        // Unregisters a devide notification given its handle
        public static void UnregisterUsbDeviceNotification(IntPtr notificationHandle)
        {
            UnregisterDeviceNotification(notificationHandle);
        }
    }
}
