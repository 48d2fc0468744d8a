/*
 * Acts as the COM-creatable root object of a ZENNOZA camera server. A machine-wide named semaphore
 * decides whether this instance may load the native wrapper. Initialize then probes the native
 * library, and CameraInterfaces lazily builds one RzCameraInterface per reported device. Refresh
 * tears those objects down, reloads the library and probes again, so the next CameraInterfaces
 * read rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ElveDex.Camera.ZENNOZA.Com.ComInterop;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;
using ElveDex.Common.Com.Server;
using ICameraInterface = ElveDex.Camera.ZENNOZA.Com.Interfaces.ICameraInterface;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(true)]
    [Guid(ClassId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ElveDex.Camera.ZENNOZA.Com.RzCameraEnvironment")]
    public class RzCameraEnvironment : ReferenceCountedObject, ICameraEnvironment
    {
        public const string ClassId = "FB1DAF01-49BF-4CA8-B07E-2924847E8306";

        private readonly Semaphore semaphore;
        /// <summary>
        /// True only when this constructor created the named Global semaphore. Only then is the
        /// wrapper created and the semaphore released in the finalizer. Otherwise wrapper stays
        /// null, so every native call here depends on this ownership having been won.
        /// </summary>
        private readonly bool loaded;
        private List<ICameraInterface> interfaces;
        private readonly DllWrapper wrapper;

        public RzCameraEnvironment()
        {
            semaphore = new Semaphore(0, 1, "Global\\ElveDex.Camera.ZENNOZA.Com.RzCameraEnvironment", out loaded);
            if (loaded)
            {
                wrapper = new DllWrapper();
            }
        }

        ~RzCameraEnvironment()
        {
            if (loaded)
            {
                semaphore.Release();
                semaphore.Close();
            }
        }

        public ICameraInterfaceList CameraInterfaces
        {
            get
            {
                if (interfaces == null)
                {
                    InitInterfaces();
                }
                return new CameraInterfaceList(interfaces);
            }
        }

        public int CameraCount
        {
            get
            {
                var ret = 0;
                Error.Handle(wrapper.RzGetTotalDeviceNum(IntPtr.Zero, ref ret));
                return ret;
            }
        }

        public string InitializationError { get; private set; }

        /// <summary>
        /// Opens a temporary native session only to check that the library initializes. The finally
        /// block releases that handle whether or not the call succeeded, and each camera later
        /// opens its own handle. A FileOpenFailed status still counts as success. Any other failure
        /// is stored as text in InitializationError and false is returned.
        /// </summary>
        public bool Initialize()
        {
            if (!loaded)
            {
                InitializationError = "The ZENNOZA is owned by another process.";
                return false;
            }

            try
            {
                var handle = IntPtr.Zero;
                var captureInfo = CapInfoStruct.Build();

                try
                {
                    var count = 0;
                    Error.Handle(wrapper.RzInitialize("RZ_DEMO", ref count, ref captureInfo, ref handle));
                }
                catch (RzCameraException e)
                {
                    if (e.ErrorCode != RzCameraError.FileOpenFailed)
                    {
                        throw;
                    }
                }
                finally
                {
                    if (handle != IntPtr.Zero)
                    {
                        wrapper.RzUninitialize(handle);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                InitializationError = e.ToString();
                return false;
            }
        }

        public void Refresh()
        {
            // Views on all cameras are stopped before any camera is disposed. Both steps finish
            // before the library is reloaded, so no camera handle outlives the library that issued
            // it.
            interfaces.ForEach(x => x.StopView());
            interfaces.ForEach(x => x.Dispose());
            interfaces = null;
            wrapper.ReloadLibrary();
            Initialize();
        }

        /// <summary>
        /// Waits, without blocking the caller, for the given client process to exit. The finally
        /// block calls ComServer.Instance.Unlock whether the wait ends normally or the process id
        /// no longer exists.
        /// </summary>
        public async void AssociateWithProcess(int processId)
        {
            try
            {
                using (var process = Process.GetProcessById(processId))
                {
                    process.EnableRaisingEvents = true;
                    await process;
                }
            }
            catch (ArgumentException)
            {
                // The client process is no longer running, so there is nothing to wait for.
            }
            finally
            {
                ComServer.Instance.Unlock();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComRegisterFunction]
        private static void Register(Type t)
        {
            try
            {
                ComHelper.RegasmRegisterLocalServer(t, System.Reflection.Assembly.GetExecutingAssembly());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComUnregisterFunction]
        private static void Unregister(Type t)
        {
            try
            {
                ComHelper.RegasmUnregisterLocalServer(t);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Walks indices from CameraCount down to 1, keeping each camera that opens and skipping
        /// those that throw, then reverses the result into ascending order. For a count of 3 the
        /// loop visits 3, 2, 1 and the list ends as 1, 2, 3, minus any failures. The field is
        /// assigned only at the end, so an exception from CameraCount leaves it null.
        /// </summary>
        private void InitInterfaces()
        {
            var tempInterfaces = new List<ICameraInterface>();

            for (var i = CameraCount; i > 0; i--)
            {
                var camera = GetCamera(i);
                if (camera != null)
                {
                    tempInterfaces.Add(camera);
                }
            }

            tempInterfaces.Reverse();

            interfaces = tempInterfaces;
        }

        /// <summary>
        /// Turns a constructor failure into null and records it in InitializationError. When
        /// several cameras fail, only the last failure is kept.
        /// </summary>
        private ICameraInterface GetCamera(int index)
        {
            try
            {
                return new RzCameraInterface(wrapper, index);
            }
            catch (Exception e)
            {
                InitializationError = e.ToString();
                return null;
            }
        }
    }
}
