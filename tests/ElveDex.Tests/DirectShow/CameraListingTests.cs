/*
 * Checks how DirectShow device monikers are read. VidPidDescriptor takes the vendor and product
 * ids out of a device path, so the result can key an allow-list dictionary, and it refuses paths
 * that lack a lower-case vid_/pid_ pair. Both camera managers' private ExtractSerialNumber is
 * reached by reflection and must build a vid-pid-instance serial, or return a new GUID when the
 * path does not fit. A last test walks the XCAM1080 property table by reflection to check its ids
 * and defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElveDex.Camera.DS;
using Xunit;

namespace ElveDex.Tests.DirectShow
{
    public class CameraListingTests
    {
        private const string Moniker = @"@device:pnp:\\?\usb#vid_045c&pid_076e&mi_00#6&17034458&0&0000#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";

        [Fact]
        public void AMonikerFindsItsCameraInTheAllowList()
        {
            // The dictionary lookup below succeeds only if a parsed descriptor equals, and hashes
            // like, one built from the numbers, so this test covers VidPidDescriptor's equality as
            // well as its parsing.
            var allowList = new Dictionary<VidPidDescriptor, string> { { new VidPidDescriptor(0x045C, 0x076E), "Camera" } };

            var descriptor = VidPidDescriptor.Parse(Moniker);

            Assert.Equal(0x045C, descriptor.Vid);
            Assert.Equal(0x076E, descriptor.Pid);
            Assert.Equal("Camera", allowList[descriptor]);
        }

        /// <summary>
        /// Upper-case VID_ and PID_ alone make this moniker unreadable, so the match is
        /// case-sensitive.
        /// </summary>
        [Theory]
        [InlineData(@"@device:pnp:\\?\usb#VID_045C&PID_076E&mi_00#6&17034458&0&0000#{65e8773d}\global")]
        public void MonikersWithoutALowerCaseVidPidPairAreNotParsed(string moniker)
        {
            VidPidDescriptor descriptor;

            Assert.False(VidPidDescriptor.TryParse(moniker, out descriptor));
            Assert.Null(descriptor);
            Assert.Throws<FormatException>(() => VidPidDescriptor.Parse(moniker));
        }

        private static string ExtractSerialNumber(Type manager, string moniker)
        {
            // The method is private and static on each manager, so it is looked up by name; if it
            // is renamed or made an instance method, GetMethod returns null and the call below
            // throws.
            var method = manager.GetMethod("ExtractSerialNumber", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)method.Invoke(null, new object[] { moniker });
        }

        [Theory]
        [InlineData(typeof(CameraDeviceManager))]
        [InlineData(typeof(ElveDex.Camera.ValneRa.CameraDeviceManager))]
        public void TheSerialNumberIsVidPidAndInstanceFromTheDevicePath(Type manager)
        {
            // The serial joins the lower-case vid, the pid and the middle field of the instance
            // segment 6&17034458&0&0000, with hyphens between them.
            Assert.Equal("045c-076e-17034458", ExtractSerialNumber(manager, Moniker));

            // A path the pattern does not fit gets a fresh id on every call.
            var path = @"@device:pnp:\\?\usb#vid_046d&pid_0825#A1B2C3D4#{65e8773d-8f56-11d0-a3b9-00a0c9223196}\global";
            var first = ExtractSerialNumber(manager, path);
            Guid guid;
            Assert.True(Guid.TryParse(first, out guid));
            Assert.NotEqual(first, ExtractSerialNumber(manager, path));
        }

        [Fact]
        public void TheXcam1080PropertyTableHasDistinctIdsAndDefaultsInRange()
        {
            var table = typeof(ElveDex.Camera.ValneRa.CameraDeviceManager).Assembly
                .GetType("ElveDex.Camera.ValneRa.CCI.XCAM1080Info+Properties", true);
            var entries = table.GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .ToDictionary(x => x.Name, x => x.GetValue(null));
            // Each entry is read through reflection on its own runtime type, so the table's fields
            // do not have to share one type.
            Func<object, string, object> read = (entry, name) => entry.GetType().GetProperty(name).GetValue(entry);

            var ids = entries.Values.Select(x => (int)read(x, "Id")).ToArray();
            Assert.Equal(ids.Length, ids.Distinct().Count());

            // Every entry with a range keeps its default inside it; the region and firmware entries
            // have none.
            foreach (var entry in entries.Values.Where(x => x.GetType().GetProperty("MinValue") != null && !Equals(read(x, "MinValue"), read(x, "MaxValue"))))
            {
                // Comparer.Default compares the boxed values through IComparable, so the minimum,
                // default and maximum of one entry must be of the same comparable type.
                var comparer = Comparer.Default;
                Assert.True(comparer.Compare(read(entry, "MinValue"), read(entry, "DefaultValue")) <= 0);
                Assert.True(comparer.Compare(read(entry, "DefaultValue"), read(entry, "MaxValue")) <= 0);
            }
        }
    }
}
