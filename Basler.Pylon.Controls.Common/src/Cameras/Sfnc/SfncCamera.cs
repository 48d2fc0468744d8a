using System;
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	/// <summary>
	/// Virtual camera backed by one feature description document; it reports itself as always
	/// connected and open, and every operation that would touch hardware does nothing or returns a
	/// fixed result.
	/// </summary>
	internal class SfncCamera : ICamera, IDisposable
	{
		private readonly Version sfncVersion;

		private readonly SfncCameraInfo cameraInfo;
		private readonly SfncParameterCollection parameters;

		// The event that is raised when the connetion to the camera is lost.
		private EventHandler<EventArgs> connectionLost = delegate {};
		// The event that is raised each time when the connection to the camera is closed.
		private EventHandler<EventArgs> cameraClosed = delegate {};
		// The event that is raised each time when the connection to the camera is closing.
		private EventHandler<EventArgs> cameraClosing = delegate {};
		// The event that is raised each time when the connection to the camera is open.
		private EventHandler<EventArgs> cameraOpened = delegate {};
		// The event that is raised each time when the connection to the camera is opening.
		private EventHandler<EventArgs> cameraOpening = delegate {};

		/// <summary>
		/// The root must carry ModelName, VendorName, MajorVersion, MinorVersion and
		/// SubMinorVersion attributes; a missing one throws a null reference error and a
		/// non-numeric version part throws from int.Parse.
		/// </summary>
		public SfncCamera(string name, string serialNumber, XElement root, string pathRoot)
		{
			// The path root must have exactly two segments, such as "@CameraDevice/Root", whose
			// first segment becomes the node map name used to qualify parameter names.
			this.parameters = new SfncParameterCollection(root, GetNodeMapName(pathRoot));
			// The same display name fills the full, friendly and user-defined name keys so any
			// lookup key finds it.
			this.cameraInfo = new SfncCameraInfo
				{
					{ CameraInfoKey.FullName, name }, 
					{ CameraInfoKey.FriendlyName, name },
					{ CameraInfoKey.UserDefinedName, name }, 
					{ CameraInfoKey.SerialNumber, serialNumber },
					{ CameraInfoKey.ModelName, root.Attribute("ModelName").Value },
					{ CameraInfoKey.VendorName, root.Attribute("VendorName").Value }
				};
			this.sfncVersion = new Version(
				int.Parse(root.Attribute("MajorVersion").Value),
				int.Parse(root.Attribute("MinorVersion").Value),
				int.Parse(root.Attribute("SubMinorVersion").Value));
		}

		public ICameraInfo CameraInfo
		{
			get { return this.cameraInfo; }
			// Assignments are ignored so the camera info always reflects the loaded document.
			set { }
		}

		public IParameterCollection Parameters
		{
			get { return this.parameters; }
		}

		public IStreamGrabber StreamGrabber
		{
			// No stream grabber exists because there are no images to grab.
			get { return null; }
		}

		public bool IsConnected
		{
			get { return true; }
		}

		public bool IsOpen
		{
			get { return true; }
		}

		/// <summary>
		/// Raised when the connetion to the camera is lost.
		/// </summary>
		public event EventHandler<EventArgs> ConnectionLost
		{
			// Lock-free subscribe: retries the combine until no other thread has swapped the
			// delegate between the read and the compare-exchange.
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.connectionLost;
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.connectionLost, combined, expected);
				}
				while (current != expected);
			}
			// Lock-free unsubscribe with the same retry rule as add.
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.connectionLost;
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.connectionLost, remaining, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// Raised each time when the connection to the camera is closed. 
		/// If there are buffers for grabbing that are owned by the camera object at the time of closing the connection, you must
		/// deregister the buffers. After the camera is closed no action is required to free the buffers.
		/// </summary>
		public event EventHandler<EventArgs> CameraClosed
		{
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraClosed;
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraClosed, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraClosed;
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraClosed, remaining, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// Raised each time when the connection to the camera is closing.
		/// </summary>
		public event EventHandler<EventArgs> CameraClosing
		{
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraClosing;
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraClosing, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraClosing;
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraClosing, remaining, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// Raised each time when the connection to the camera is opened. 
		/// </summary>
		public event EventHandler<EventArgs> CameraOpened
		{
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraOpened;
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraOpened, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraOpened;
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraOpened, remaining, expected);
				}
				while (current != expected);
			}
		}
		
		/// <summary>
		/// Raised each time when the connection to the camera is opening.
		/// </summary>
		public event EventHandler<EventArgs> CameraOpening
		{
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraOpening;
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraOpening, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraOpening;
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraOpening, remaining, expected);
				}
				while (current != expected);
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Opening always succeeds immediately because there is no device connection.
		/// </summary>
		public bool Open(int timeoutMs, TimeoutHandling timeoutHandling)
		{
			return true;
		}

		public ICamera Open()
		{
			return this;
		}

		public void Close()
		{
		}

		public bool WaitForFrameTriggerReady(int timeoutMs, TimeoutHandling timeoutHandling)
		{
			// Reports that no frame trigger is ready, since nothing can be triggered.
			return false;
		}

		public void ExecuteSoftwareTrigger()
		{
		}
		
		public Version GetSfncVersion()
		{
			return this.sfncVersion;
		}

		/// <summary>
		/// Preliminary method to avoid problems during migration to the new library. 
		/// </summary>
		/// <returns>Memory IntPtr to the Pylon device handle.</returns>
		public IntPtr PrelimenaryGetPylonDevicePtr()
		{
			throw new NotImplementedException();
		}

		private static string GetNodeMapName(string pathRoot)
		{
			string[] pathArray = pathRoot.Split('\\', '/');
			if (pathArray.Length != 2)
				throw new ArgumentException("Path does not contains node map name.", pathRoot);
			return pathArray[0];
		}
	}
}
