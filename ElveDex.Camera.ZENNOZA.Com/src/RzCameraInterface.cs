/*
 * Wraps one ZENNOZA camera opened at a given device index. The constructor opens a native handle,
 * gives the camera a serial number if it has none, and points the capture buffer at a shared
 * memory view named after that serial. It also starts a hidden form on its own STA thread.
 * Property setters validate ranges, push values to the native library and announce the parameter
 * name through ParameterChanged. Frames are offered to the client as actions that copy them into
 * shared memory, and Dispose releases the thread, handle and memory.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;
using ElveDex.Common.Com.Interfaces;
using ElveDex.Common.Com.Server;
using ICameraInterface = ElveDex.Camera.ZENNOZA.Com.Interfaces.ICameraInterface;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    [Guid("FA9D2963-14F2-462C-8F7D-C7AE52D35384")]
    [ClassInterface(ClassInterfaceType.None)]
    public class RzCameraInterface : ICameraInterface, IDisposable
    {
        /// <summary>
        /// The text BitConverter.ToString produces for sixteen bytes of 0xFF; a serial that reads
        /// as this is treated as blank.
        /// </summary>
        private const string UnsetSerialNumber = "FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF-FF";

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);

        private MemoryMappedViewAccessor accessor;
        private readonly IntPtr cameraHandle;
        private COLOR_MODE colorMode;
        private FLIP_MODE flipMode;
        /// <summary>
        /// These three delegates are held in fields for the object's lifetime because native code
        /// keeps pointers to them; an unreferenced delegate could be collected while the library
        /// still calls it.
        /// </summary>
        private readonly DL_FRAMECALLBACK frameCallback;
        private Form hiddenForm;
        private readonly ComVariantSubject parameterChanged = new ComVariantSubject();
        private MemoryMappedFile sharedMemory;
        private readonly DllWrapper wrapper;
        private ICameraFrameCallback clientCallback;
        private bool isDisposed;
        private readonly DL_AUTOCALLBACK autoExposureCallback;
        private readonly DL_AUTOCALLBACK autoWhiteBalanceCallback;

        /// <summary>
        /// If any native step fails, the handle is released and the exception rethrown; handle may
        /// still be zero if RzInitialize itself failed. The hidden form is created only after all
        /// native setup has succeeded.
        /// </summary>
        internal RzCameraInterface(DllWrapper wrapper, int index)
        {
            this.wrapper = wrapper;

            var handle = IntPtr.Zero;
            try
            {
                var captureInfo = CapInfoStruct.Build();
                Error.Handle(wrapper.RzInitialize("RZ_DEMO", ref index, ref captureInfo, ref handle));
                cameraHandle = handle;
                ReloadSerialNumber();

                // A blank serial is replaced with the 16 bytes of a new Guid and then read back.
                // If it still reads as blank, the write did not take and construction fails.
                if (SerialNumber == UnsetSerialNumber)
                {
                    var serialBytes = Guid.NewGuid().ToByteArray();
                    Error.Handle(wrapper.RzSetSerialNumber(cameraHandle, serialBytes));
                    ReloadSerialNumber();
                    if (SerialNumber == UnsetSerialNumber)
                    {
                        throw new CameraException("Failed to set the serial number.");
                    }
                }

                // The shared view must exist before RzSetCapInfo, because the capture info handed
                // to the library carries a raw pointer into it; that pointer stays valid until
                // accessor is disposed.
                captureInfo.Buffer = AllocateSharedMemory();
                Error.Handle(wrapper.RzSetCapInfo(cameraHandle, ref captureInfo));
                Error.Handle(wrapper.RzSetParamFlip(cameraHandle, GetAdjustedFlipMode(0)));
                frameCallback = FrameCallback;
                autoExposureCallback = AutoExposureCallback;
                autoWhiteBalanceCallback = AutoWhiteBalanceCallback;
            }
            catch (Exception)
            {
                wrapper.RzUninitialize(handle);
                throw;
            }

            // Runs a message loop for a zero-size, fully transparent form with no border or
            // taskbar entry. RzStartView renders to its window handle, and BeginInvoke or Invoke
            // on the form runs native calls on this thread. The constructor waits on formReady
            // until that handle exists, and the background flag keeps the thread from holding the
            // process open.
            var formReady = new ManualResetEventSlim(false);
            var thread = new Thread(() =>
            {
                hiddenForm = new Form
                {
                    Left = 0,
                    Top = 0,
                    Width = 0,
                    Height = 0,
                    FormBorderStyle = FormBorderStyle.None,
                    ShowInTaskbar = false,
                    StartPosition = FormStartPosition.Manual,
                    Opacity = 0
                };
                // Closing the form, as Dispose does, ends this thread's message loop.
                hiddenForm.Closed += (s, e) => Application.ExitThread();
                // The handle is created on this thread before the constructor returns, so other
                // threads can post to the form right away.
                var formHandle = hiddenForm.Handle;
                formReady.Set();
                Application.Run(hiddenForm);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            formReady.Wait();
            formReady.Dispose();
        }

        /// <summary>
        /// Unlike the setters, these getters do not check the native status. The value returned is
        /// whatever the call wrote, or its initial value if nothing was written.
        /// </summary>
        public RZCAMERA DeviceType
        {
            get
            {
                var ret = RZCAMERA.RZUNKOWN;
                wrapper.RzGetDeviceType(cameraHandle, ref ret);
                return ret;
            }
        }

        public int DeviceCount
        {
            get
            {
                var ret = 0;
                wrapper.RzGetTotalDeviceNum(cameraHandle, ref ret);
                return ret;
            }
        }

        public float FrameRate
        {
            get
            {
                float ret = 0;
                wrapper.RzGetFrameRate(cameraHandle, ref ret);
                return ret;
            }
        }

        public string SerialNumber
        {
            // Returns the value cached by ReloadSerialNumber rather than querying the device; it
            // is empty only when the native handle is zero.
            get
            {
                if (cameraHandle == IntPtr.Zero)
                {
                    return string.Empty;
                }
                return serialNumber;
            }
        }

        public string FriendlyName
        {
            get
            {
                var ret = new StringBuilder(255);
                wrapper.RzGetFriendlyName(cameraHandle, ret);
                return ret.ToString();
            }
        }

        public string ManufacturerDeviceName
        {
            get
            {
                var ret = new StringBuilder(255);
                wrapper.RzGetFriendlyName(cameraHandle, ret);
                return ret.ToString();
            }
        }

        public int Index
        {
            get
            {
                uint ret = 0;
                wrapper.RzGetDeviceId(cameraHandle, ref ret);
                return (int)ret;
            }
        }

        public RzResolution[] Resolutions
        {
            get
            {
                var resolutions = GetResolutions(DeviceType);
                return resolutions.Select(x => new RzResolution(x.m_width, x.m_height)).ToArray();
            }
        }

        public RzResolution Resolution
        {
            get
            {
                CapInfoStruct info;
                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                return new RzResolution((int) info.Width, (int) info.Height);
            }
            // Read-modify-write of the capture info that centres the window inside the largest
            // width and largest height in the device's table. With a largest width of 1280 and a
            // new width of 640, the X offset is (1280 - 640) / 2 = 320, and an odd difference
            // rounds down. A size above the maximum gives a negative offset, which the checked
            // cast turns into an OverflowException before anything is sent.
            set
            {
                CapInfoStruct info;

                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                info.Width = checked((uint)value.width);
                info.Height = checked((uint)value.height);
                info.OffsetX =
                    checked((uint)
                        ((GetResolutions(DeviceType).Max(x => x.m_width) - value.width)/2));
                info.OffsetY =
                    checked((uint)
                        ((GetResolutions(DeviceType).Max(x => x.m_height) - value.height)/2));

                Error.Handle(wrapper.RzSetCapInfo(cameraHandle, ref info));

                parameterChanged.OnNext("Resolution");
            }
        }

        public COLOR_MODE ColorMode
        {
            get { return colorMode; }
            // The native call runs first, so a failure leaves the cached colorMode unchanged. The
            // getter only reports this cache, which holds the enum's default until the setter
            // runs.
            set
            {
                Error.Handle(wrapper.RzSetParamColor(cameraHandle, value));
                colorMode = value;
                parameterChanged.OnNext("ColorMode");
            }
        }

        public FLIP_MODE FlipMode
        {
            get { return flipMode; }
            set
            {
                flipMode = value;
                parameterChanged.OnNext("FlipMode");
            }
        }

        public int Contrast
        {
            get
            {
                int ret;
                Error.Handle(wrapper.RzGetContrastValue(cameraHandle, out ret));
                return ret;
            }
            set
            {
                // Each setter rejects out-of-range values before any native call, so an invalid
                // value sends nothing and raises no ParameterChanged.
                if (value < 1 || value > 32)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 32.");
                }

                Error.Handle(wrapper.RzSetContrastValue(cameraHandle, value));
                parameterChanged.OnNext("Contrast");
            }
        }

        public int Exposure
        {
            get
            {
                CapInfoStruct info;
                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                return (int) info.Exposure;
            }
            // Resolution, Exposure and Gain share one capture info struct. The struct is therefore
            // read fresh and written back whole, so the fields not being changed keep their
            // current values.
            set
            {
                if (value < 1 || value > 5000)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 5000.");
                }

                CapInfoStruct info;

                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                info.Exposure = checked((uint) value);
                Error.Handle(wrapper.RzSetCapInfo(cameraHandle, ref info));

                parameterChanged.OnNext("Exposure");
            }
        }

        public int Gain
        {
            get
            {
                CapInfoStruct info;
                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                return info.Gain[0];
            }
            set
            {
                if (value < 1 || value > 63)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 63.");
                }

                CapInfoStruct info;

                Error.Handle(wrapper.RzGetCapInfo(cameraHandle, out info));
                info.Gain[0] = checked((byte) value);
                Error.Handle(wrapper.RzSetCapInfo(cameraHandle, ref info));

                parameterChanged.OnNext("Gain");
            }
        }

        public int GainR
        {
            get
            {
                int ret;
                Error.Handle(wrapper.RzGetGainR(cameraHandle, out ret));
                return ret;
            }
            set
            {
                if (value < 1 || value > 6000)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 6000.");
                }

                Error.Handle(wrapper.RzSetGainR(cameraHandle, value));
                parameterChanged.OnNext("GainR");
            }
        }

        public int GainG
        {
            get
            {
                int ret;
                Error.Handle(wrapper.RzGetGainG(cameraHandle, out ret));
                return ret;
            }
            set
            {
                if (value < 1 || value > 6000)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 6000.");
                }

                Error.Handle(wrapper.RzSetGainG(cameraHandle, value));
                parameterChanged.OnNext("GainG");
            }
        }

        public int GainB
        {
            get
            {
                int ret;
                Error.Handle(wrapper.RzGetGainB(cameraHandle, out ret));
                return ret;
            }
            set
            {
                if (value < 1 || value > 6000)
                {
                    throw new ArgumentOutOfRangeException("value", "The value must be in range between 1 and 6000.");
                }

                Error.Handle(wrapper.RzSetGainB(cameraHandle, value));
                parameterChanged.OnNext("GainB");
            }
        }

        public IVariantObservable ParameterChanged
        {
            get { return parameterChanged; }
        }

        /// <summary>
        /// clientCallback is set before the native calls are posted, so the first frame finds it.
        /// BeginInvoke queues callback registration and preview start on the hidden form's thread
        /// and returns at once; the preview uses the Resolution current at that moment.
        /// </summary>
        public void StartView(IntPtr hwnd, ICameraFrameCallback callback)
        {
            clientCallback = callback;
            hiddenForm.BeginInvoke(new Action(() =>
            {
                wrapper.RzSetFrameCallBack(cameraHandle, frameCallback, IntPtr.Zero);
                wrapper.RzStartView(cameraHandle, string.Empty, 0x40000000, 0, 0, Resolution.width, Resolution.height,
                    hiddenForm.Handle, IntPtr.Zero);
            }));
        }

        public void StopView()
        {
            wrapper.RzStopView(cameraHandle);
        }

        /// <summary>
        /// Mute suppresses the per-property notifications while defaults are applied, and one
        /// empty-name notification follows. If any setter throws, the remaining defaults and the
        /// final notification are skipped. For example, 1280 by 1024 on a device whose largest
        /// table entry is smaller stops the reset at that point.
        /// </summary>
        public void ResetSettings()
        {
            using (parameterChanged.Mute())
            {
                ColorMode = COLOR_MODE.COLOR_RGB24;
                Contrast = 16;
                Exposure = 100;
                Error.Handle(wrapper.RzSetParamFlip(cameraHandle, GetAdjustedFlipMode(0)));
                FlipMode = FLIP_MODE.FLIP_NATURAL;
                Gain = 32;
                GainR = 500;
                GainG = 500;
                GainB = 500;
                Resolution = new RzResolution(1280, 1024);
            }
            parameterChanged.OnNext(string.Empty);
        }

        /// <summary>
        /// Pins the completion source in a GCHandle and passes it to the library as the callback
        /// context. The returned task completes only when AutoExposureCallback fires and frees that
        /// handle; RunAutoWhiteBalance follows the same pattern.
        /// </summary>
        public ITask RunAutoExposure()
        {
            var taskCompletionSource = new TaskCompletionSource<object>();
            var comTask = new ComTask(taskCompletionSource.Task);
            var contextHandle = GCHandle.Alloc(taskCompletionSource);
            Error.Handle(wrapper.RzSetDoAe(cameraHandle, true, 0, autoExposureCallback, (IntPtr) contextHandle));
            return comTask;
        }

        public ITask RunAutoWhiteBalance()
        {
            var taskCompletionSource = new TaskCompletionSource<object>();
            var comTask = new ComTask(taskCompletionSource.Task);
            var contextHandle = GCHandle.Alloc(taskCompletionSource);
            Error.Handle(wrapper.RzSetDoAwb(cameraHandle, true, 0, autoWhiteBalanceCallback, (IntPtr) contextHandle));
            return comTask;
        }

        /// <summary>
        /// Swaps the vertical component: NATURAL and UPDOWN trade places, and so do LEFTRIGHT and
        /// ROTATE180. Any other value passes through unchanged.
        /// </summary>
        private static FLIP_MODE GetAdjustedFlipMode(FLIP_MODE originalFlipMode)
        {
            switch (originalFlipMode)
            {
                case FLIP_MODE.FLIP_NATURAL:
                    return FLIP_MODE.FLIP_UPDOWN;
                case FLIP_MODE.FLIP_LEFTRIGHT:
                    return FLIP_MODE.FLIP_ROTATE180;
                case FLIP_MODE.FLIP_UPDOWN:
                    return FLIP_MODE.FLIP_NATURAL;
                case FLIP_MODE.FLIP_ROTATE180:
                    return FLIP_MODE.FLIP_LEFTRIGHT;
            }
            return originalFlipMode;
        }

        private string serialNumber;

        /// <summary>
        /// BitConverter.ToString writes each byte as two upper-case hex digits joined by hyphens,
        /// so bytes 0x1A, 0xFF give "1A-FF". The native status is not checked here.
        /// </summary>
        private void ReloadSerialNumber()
        {
            var bytes = new byte[DllFunction.SerialNumberLength];
            wrapper.RzGetSerialNumber(cameraHandle, bytes);
            serialNumber = BitConverter.ToString(bytes);
        }

        private void AutoWhiteBalanceCallback(uint dw1, uint dw2, IntPtr lpcontext)
        {
            // The context is the GCHandle allocated in RunAutoWhiteBalance, and it is freed here,
            // so each context value must arrive in exactly one callback. TrySetResult ignores an
            // already completed task. The empty-name notification marks every parameter as
            // possibly changed, as in AutoExposureCallback.
            var handle = (GCHandle) lpcontext;
            ((TaskCompletionSource<object>) handle.Target).TrySetResult(null);
            handle.Free();
            parameterChanged.OnNext(string.Empty);
        }

        private void AutoExposureCallback(uint dw1, uint dw2, IntPtr lpcontext)
        {
            var handle = (GCHandle) lpcontext;
            ((TaskCompletionSource<object>) handle.Target).TrySetResult(null);
            handle.Free();
            parameterChanged.OnNext(string.Empty);
        }

        /// <summary>
        /// A second call returns at once. The form is closed synchronously on its own thread,
        /// ending that thread. The shared view is disposed only after RzUninitialize, because the
        /// native capture buffer points into it.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            StopView();
            hiddenForm.Invoke(new Action(() => hiddenForm.Close()));
            wrapper.RzUninitialize(cameraHandle);
            accessor.Dispose();
            sharedMemory.Dispose();
        }

        private void FrameCallback(IntPtr lpParam1, IntPtr lpPoint, IntPtr lpContext)
        {
            // Reads the field once, so the null check and the call use the same value even if
            // StartView replaces it meanwhile.
            var callback = clientCallback;
            if (callback != null)
            {
                // No copy happens here: the client receives an action and decides when to run it.
                // The action copies accessor.Capacity bytes, the full view size, from the frame
                // pointer lpParam1.
                Action action = () => CopyMemory(accessor.SafeMemoryMappedViewHandle.DangerousGetHandle(), lpParam1, (uint) accessor.Capacity);
                callback.OnFrameGrabbed(new ComAction(action));
            }
        }

        private class ComAction : IAction
        {
            private readonly Action action;

            public ComAction(Action action)
            {
                this.action = action;
            }

            public void Execute()
            {
                action();
            }
        }

        /// <summary>
        /// Sizes the mapping for the largest table entry at three bytes per pixel, with one extra
        /// pixel per row: 1280 by 1024 gives (1280 + 1) * 1024 * 3 = 3,935,232 bytes. The mapping
        /// is named by the serial number. An existing mapping with that name is opened instead of
        /// created, and other processes can open it by that name.
        /// </summary>
        private IntPtr AllocateSharedMemory()
        {
            var bufferSize = GetResolutions(DeviceType).Select(x => (x.m_width + 1) * x.m_height).Max();
            sharedMemory = MemoryMappedFile.CreateOrOpen(SerialNumber, bufferSize * 3);
            accessor = sharedMemory.CreateViewAccessor();
            return accessor.SafeMemoryMappedViewHandle.DangerousGetHandle();
        }

        /// <summary>
        /// Picks the resolution table by device type, with several types sharing a table. An
        /// unlisted type gets a single default entry, so Max and the buffer size calculation still
        /// have one element.
        /// </summary>
        private IEnumerable<TagResolution> GetResolutions(RZCAMERA cameraType)
        {
            switch (cameraType)
            {
                case RZCAMERA.RZ130:
                case RZCAMERA.RZ130CF:
                case RZCAMERA.RZ130C_1_3:
                    return DllFunction.lpszResolution130;
                case RZCAMERA.RZ300:
                case RZCAMERA.RZ300CF:
                    return DllFunction.lpszResolution300;
                case RZCAMERA.RZ200CF:
                    return DllFunction.lpszResolution200;
                case RZCAMERA.RZ500CF:
                    return DllFunction.lpszResolution500;
                case RZCAMERA.RZ900CF:
                    return DllFunction.lpszResolution900;
                case RZCAMERA.RZ500P:
                    return DllFunction.lpszResolution500P;
            }
            return new[] {new TagResolution()};
        }
    }
}
