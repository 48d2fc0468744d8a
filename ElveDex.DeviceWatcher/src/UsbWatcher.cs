/*
 * Watches for USB device arrival and removal by registering a private hidden window for
 * device-change notifications and decoding each device-change message it receives. Each decoded
 * change is reported in two ways: as an item on the DevicesChange observable, and as a
 * DeviceArrival or DeviceRemoveComplete event raised on a thread-pool task. The constructor
 * creates the window, sets up the observable, registers for notifications and only then installs
 * the message handler; Dispose unregisters the notification.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace ElveDex.DeviceWatcher
{
    public class UsbWatcher : IDisposable
    {
        private IntPtr notificationHandle;
        private readonly CustomWindow customWindow;
        private readonly Subject<DeviceChangeInfo> subjectDevicesChange;
        
        public IObservable<DeviceChangeInfo> DevicesChange { get; private set; }
        public event EventHandler<DeviceEventArgs> DeviceRemoveComplete;
        public event EventHandler<DeviceEventArgs> DeviceArrival;

        /// <summary>
        /// Guid.Empty makes the private constructor use the default USB device interface class.
        /// </summary>
        public UsbWatcher()
            : this(Guid.Empty, true){}

        public UsbWatcher(Guid deviceClassGuid)
            : this(deviceClassGuid, true) { }
        
        private UsbWatcher(Guid deviceClassGuid, bool isInternal)
        {
            // A fresh GUID used as the class name gives each watcher its own window class instead
            // of sharing one.
            string internalName = Guid.NewGuid().ToString();
            customWindow = new CustomWindow(internalName);
            
            subjectDevicesChange = new Subject<DeviceChangeInfo>();
            // Synchronize serializes the OnNext calls, and ObserveOn moves observer callbacks onto
            // the thread pool so subscribers do not run on the window's message thread.
            DevicesChange = subjectDevicesChange
                .Synchronize()
                .ObserveOn(System.Reactive.Concurrency.ThreadPoolScheduler.Instance);
            
            if (deviceClassGuid == Guid.Empty)
            {
                notificationHandle = 
                    UsbNotification.RegisterUsbDeviceNotification(customWindow.Handle);
            }
            else
            {
                notificationHandle = 
                    UsbNotification.RegisterUsbDeviceNotification(customWindow.Handle, deviceClassGuid);
            }


            customWindow.RegisterEventHandler(UsbNotification.WmDevicechange, HwndHandler);
        }

        public void Dispose()
        {
            // Zeroing the handle turns a second Dispose call into a no-op.
            if (notificationHandle != IntPtr.Zero)
            {
                UsbNotification.UnregisterUsbDeviceNotification(notificationHandle);
                notificationHandle = IntPtr.Zero;
            }
        }


        private void HwndHandler(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Only the common header is read first, because lParam may point to a broadcast of
            // another device type; the full device-interface layout is read only after DeviceType
            // matches.
            object header = Marshal.PtrToStructure(lParam, typeof(UsbNotification.DevBroadcastHdr));
            if (header == null)
            {
                return;
            }
            if (((UsbNotification.DevBroadcastHdr)header).DeviceType != UsbNotification.DbtDevtypDeviceinterface)
            {
                return;
            }

            var devInterface = Marshal.PtrToStructure(lParam, typeof(UsbNotification.DevBroadcastDeviceinterface));

            if (devInterface == null)
            {
                return;
            }

            var deviceInterface = (UsbNotification.DevBroadcastDeviceinterface)devInterface;
            // wParam carries the event code, and any code other than arrival or removal-complete
            // is ignored. The event is raised on a separate task while the observable item is
            // pushed synchronously, so their relative order is not fixed.
            switch ((int)wParam)
            {
                case UsbNotification.DbtDevicearrival:
                    Task.Factory.StartNew(
                        () => OnDeviceArrival(new DeviceEventArgs(deviceInterface)));
                    subjectDevicesChange.OnNext(new DeviceChangeInfo(deviceInterface.Name,
                        DeviceChangeEvent.DeviceArrival));
                    break;
                case UsbNotification.DbtDeviceremovecomplete:
                    Task.Factory.StartNew(
                        () => OnDeviceRemoveComplete(new DeviceEventArgs(deviceInterface)));
                    subjectDevicesChange.OnNext(new DeviceChangeInfo(deviceInterface.Name,
                        DeviceChangeEvent.DeviceRemovalComplete));
                    break;
            }
        }

        private void OnDeviceRemoveComplete(DeviceEventArgs e)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = DeviceRemoveComplete;
            if (handler != null)
            {
                handler(this, e);
            }
        }


        private void OnDeviceArrival(DeviceEventArgs e)
        {
            var handler = DeviceArrival;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
