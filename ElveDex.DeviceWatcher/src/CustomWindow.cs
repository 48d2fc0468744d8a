/*
 * Creates a hidden native window by registering a window class whose procedure is a managed
 * delegate. Each message the window receives goes to a handler looked up by message number, then
 * on to the default window procedure. Callers construct it with a class name, pass Handle to APIs
 * that send messages to the window, and add handlers with RegisterEventHandler; Dispose destroys
 * the window once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ElveDex.DeviceWatcher
{
    public class CustomWindow : IDisposable
    {

        /// <summary>
        /// Maps a message number to its single handler, so each message has at most one entry.
        /// </summary>
        private readonly Dictionary<uint, Action<IntPtr, uint, IntPtr, IntPtr>> handlers =
            new Dictionary<uint, Action<IntPtr, uint, IntPtr, IntPtr>>();

        public CustomWindow(string className)
        {
            if (className == null)
            {
                throw new Exception("className is null");
            }

            if (className == string.Empty)
            {
                throw new Exception("className is empty");
            }

            // Kept in a field so the delegate stays reachable for as long as native code may call
            // the function pointer made from it; a collected delegate would leave the window class
            // pointing at code that no longer exists.
            WndProcDelegate = CustomWndProc;

            _windClass = new WndClass
            {
                lpszClassName = className,
                lpfnWndProc = Marshal.GetFunctionPointerForDelegate(WndProcDelegate)
            };

            ushort token = RegisterClassW(ref _windClass);
            // Read immediately after the call, before any other native call can overwrite the last
            // error that SetLastError preserved.
            int errorCode = Marshal.GetLastWin32Error();

            // A zero token caused by the class already existing is tolerated, so a second window
            // with the same class name is still created; any other registration failure throws.
            if (token == 0 &&
                errorCode != ErrorClassAlreadyExists)
            {
                throw new Exception("Could not register window class");
            }

            // The window has no style, size, parent, menu or instance; it serves only as a target
            // for messages.
            handleWnd = CreateWindowExW(0, className, string.Empty, 0, 0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero,
                                        IntPtr.Zero);
        }

        private WndProc WndProcDelegate;

        public IntPtr Handle
        {
            get { return handleWnd; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// The disposed flag makes repeated calls destroy the window only once, and zeroing the
        /// field makes Handle return zero afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if (handleWnd != IntPtr.Zero)
                {
                    DestroyWindow(handleWnd);
                    handleWnd = IntPtr.Zero;
                }

                disposed = true;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WndClass
        {
            public uint style;
            public IntPtr lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpszMenuName;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpszClassName;
        }
        
        public delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);


        [DllImport("user32.dll", SetLastError = true)]
        private static extern ushort RegisterClassW([In] ref WndClass lpWndClass);

        // Import for the CreateWindowEx function to create the window that will receive device events
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr CreateWindowExW(uint dwExStyle,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string lpClassName,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string lpWindowName,
                                                     uint dwStyle, int x, int y, int nWidth, int nHeight,
                                                     IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance,
                                                     IntPtr lpParam);

        // Import for the DefWindowProc function
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr DefWindowProcW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        // Import for the DestroyWindow function
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyWindow(IntPtr hWnd);


        private const int ErrorClassAlreadyExists = 1410;
        private WndClass _windClass;
        private IntPtr handleWnd;
        private bool disposed;



        /// <summary>
        /// Runs for every message sent to the window. It calls the registered handler for that
        /// message if one exists and is not null, catches and discards any exception the handler
        /// throws, and then returns the default procedure's result. Handlers therefore see messages
        /// but never change the reply.
        /// </summary>
        private IntPtr CustomWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            if (handlers.ContainsKey(msg))
            {
                var action = handlers[msg];
                if (action != null)
                {
                    try
                    {
                        action(hWnd, msg, wParam, lParam);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
                
            return DefWindowProcW(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a handler is already registered for msg.
        /// </summary>
        public void RegisterEventHandler(uint msg, Action<IntPtr, uint, IntPtr, IntPtr> handler)
        {
            handlers.Add(msg, handler);
        }
        /// <summary>
        /// Removes the entry by message number alone, whatever handler is stored for it.
        /// </summary>
        public void UnregisterEventHandler(uint msg, Action<IntPtr, uint, IntPtr, IntPtr> handler)
        {
            handlers.Remove(msg);
        }
    }
}
