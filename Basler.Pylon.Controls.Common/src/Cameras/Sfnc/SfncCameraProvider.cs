/*
 * Supplies a fixed list of seven cameras, each built from an SFNC reference XML resource embedded
 * in the assembly rather than from attached hardware. The list is built once, on the first read of
 * Cameras. LoadCameras calls LoadDeviceFromResources for each resource; that method opens the
 * manifest stream, parses it with XElement.Load and wraps the root in an SfncCamera. Actualize,
 * Clear and Dispose have empty bodies. The class never invokes its three event fields, and their
 * accessors only maintain the subscriber lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
	/// <summary>
	/// Provides implementation of camera provider for SFNC compliant files.
	/// </summary>
	internal class SfncCameraProvider : ICameraProvider, IDisposable
	{
		/// <summary>
		/// These are display names for the seven cameras; each is passed as the name argument and
		/// so becomes the camera's FullName, FriendlyName and UserDefinedName in SfncCamera.
		/// </summary>
		public const string DeviceFeatures210 = "SFNC Device Features 2.1.0";
		public const string DeviceFeatures151 = "SFNC Device Features 1.5.1";
		public const string TransportBufferFeatures100 = "SFNC GenTL Buffer Features 1.0.0";
		public const string TransportDataStreamFeatures100 = "SFNC GenTL Data Stream Features 1.0.0";
		public const string TransportDeviceFeatures100 = "SFNC GenTL Device Features 1.0.0";
		public const string TransportInterfaceFeatures100 = "SFNC GenTL Interface Features 1.0.0";
		public const string TransportSystemFeatures100 = "SFNC GenTL System Features 1.0.0";

		/// <summary>
		/// Lazy with the default thread-safety mode, so LoadCameras runs at most once even if
		/// several threads read Cameras together; an exception it throws is cached and rethrown on
		/// later reads.
		/// </summary>
		private readonly Lazy<IList<ICamera>> cameras = new Lazy<IList<ICamera>>(LoadCameras);

		// The event that is raised when change in camera list is detected.
		private EventHandler<EventArgs> cameraListChanged = delegate {};
		// The event that is raised when changes in camera parameters is detected.
		private EventHandler<CameraEventArgs> cameraChanged = delegate {};
		// The event that is raised when a camera is disconnected.
		private EventHandler<CameraEventArgs> cameraDisconnected = delegate {};

		/// <summary>
		/// Gets the collection of cameras that have been found.
		/// </summary>
		public IList<ICamera> Cameras
		{
			// The first read loads and parses all seven XML resources; later reads return the same
			// read-only list.
			get { return this.cameras.Value; }
		}

		/// <summary>
		/// Plain auto-property; neither it nor AutoActualizePeriod is read anywhere in this class.
		/// </summary>
		public bool IsAutoActualizationOn
		{
			get;
			set;
		}

		public long AutoActualizePeriod
		{
			get;
			set;
		}

		public void Dispose()
		{
		}

		public void Actualize()
		{
		}

		public void Clear()
		{
		}

		/// <summary>
		/// The list order is fixed: the two device feature sets come first, then the five
		/// transport-layer sets. AsReadOnly stops callers from adding or removing cameras, and a
		/// failure loading any single resource throws, so no list is produced.
		/// </summary>
		private static IList<ICamera> LoadCameras()
		{
			List<ICamera> list = new List<ICamera>
			               	{
			               		LoadDeviceFromResources(DeviceFeatures210, "SFNC_Device_Reference_Version_2_1_0_Schema_1_1.xml", false), 
			               		LoadDeviceFromResources(DeviceFeatures151, "SFNC_Reference_Version_1_5_1_Schema_1_1.xml", false), 
			               		LoadDeviceFromResources(TransportBufferFeatures100, "SFNC_GenTLBuffer_Reference_Version_1_0_0_Schema_1_1.xml", true), 
			               		LoadDeviceFromResources(TransportDataStreamFeatures100, "SFNC_GenTLDataStream_Reference_Version_1_0_0_Schema_1_1.xml", true), 
			               		LoadDeviceFromResources(TransportDeviceFeatures100, "SFNC_GenTLDevice_Reference_Version_1_0_0_Schema_1_1.xml", true), 
			               		LoadDeviceFromResources(TransportInterfaceFeatures100, "SFNC_GenTLInterface_Reference_Version_1_0_0_Schema_1_1.xml", true),
			               		LoadDeviceFromResources(TransportSystemFeatures100, "SFNC_GenTLSystem_Reference_Version_1_0_0_Schema_1_1.xml", true)
			               	};
			return list.AsReadOnly();
		}
		
		private static ICamera LoadDeviceFromResources(string name, string resourceName, bool isTransportLayer)
		{
			// Example: DeviceFeatures151 with isTransportLayer false gives
			// Basler.Pylon.Controls.Common.Cameras.Sfnc.Device.SFNC_Reference_Version_1_5_1_Schema_1_1.xml,
			// so moving this class to another namespace changes every resource name.
			string fullName = string.Format(
				"{0}.{1}.{2}", 
				typeof(SfncCameraProvider).Namespace,
				isTransportLayer ? "Transport" : "Device",
				resourceName);
			// GetManifestResourceStream returns null for an unknown resource name, and
			// XElement.Load then throws, so a renamed resource makes the whole lazy load fail.
			using (Stream inputStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(fullName))
			{
				var root = XElement.Load(inputStream);
				// The file name without extension becomes the serial number, for example
				// SFNC_Reference_Version_1_5_1_Schema_1_1. The path root splits on the slash into
				// exactly two parts, and the first part, @TransportLayer or @CameraDevice, becomes
				// the node map name that SfncCamera requires.
				return new SfncCamera(
					name,
					Path.GetFileNameWithoutExtension(resourceName),
					root,
					isTransportLayer ? "@TransportLayer/Root" : "@CameraDevice/Root");
			}
		}

		public event EventHandler<EventArgs> CameraListChanged
		{
			add
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraListChanged;
				// Lock-free subscribe: combine the handler with the delegate just read, and
				// publish the result only if the field still holds that delegate; otherwise
				// CompareExchange returns the newer value and the loop retries with it, so no
				// concurrent change is lost.
				do
				{
					expected = current;
					EventHandler<EventArgs> combined = (EventHandler<EventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraListChanged, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<EventArgs> expected;
				EventHandler<EventArgs> current = this.cameraListChanged;
				// This is the same retry loop with Delegate.Remove; removing a handler that was
				// never added leaves the delegate unchanged. The empty initial delegate cannot be
				// removed from outside, so the field never becomes null.
				do
				{
					expected = current;
					EventHandler<EventArgs> remaining = (EventHandler<EventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.cameraListChanged, remaining, expected);
				}
				while (current != expected);
			}
		}
		
		/// <summary>
		/// Uses the same compare-and-swap accessors as CameraListChanged, for handlers that take
		/// CameraEventArgs.
		/// </summary>
		public event EventHandler<CameraEventArgs> CameraChanged
		{
			add
			{
				EventHandler<CameraEventArgs> expected;
				EventHandler<CameraEventArgs> current = this.cameraChanged;
				do
				{
					expected = current;
					EventHandler<CameraEventArgs> combined = (EventHandler<CameraEventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<CameraEventArgs>>(ref this.cameraChanged, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<CameraEventArgs> expected;
				EventHandler<CameraEventArgs> current = this.cameraChanged;
				do
				{
					expected = current;
					EventHandler<CameraEventArgs> remaining = (EventHandler<CameraEventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<CameraEventArgs>>(ref this.cameraChanged, remaining, expected);
				}
				while (current != expected);
			}
		}
		
		/// <summary>
		/// Uses the same compare-and-swap pattern; the field starts as an empty delegate and stays
		/// non-null.
		/// </summary>
		public event EventHandler<CameraEventArgs> CameraDisconnected
		{
			add
			{
				EventHandler<CameraEventArgs> expected;
				EventHandler<CameraEventArgs> current = this.cameraDisconnected;
				do
				{
					expected = current;
					EventHandler<CameraEventArgs> combined = (EventHandler<CameraEventArgs>) Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<CameraEventArgs>>(ref this.cameraDisconnected, combined, expected);
				}
				while (current != expected);
			}
			remove
			{
				EventHandler<CameraEventArgs> expected;
				EventHandler<CameraEventArgs> current = this.cameraDisconnected;
				do
				{
					expected = current;
					EventHandler<CameraEventArgs> remaining = (EventHandler<CameraEventArgs>) Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler<CameraEventArgs>>(ref this.cameraDisconnected, remaining, expected);
				}
				while (current != expected);
			}
		}
	}
}
