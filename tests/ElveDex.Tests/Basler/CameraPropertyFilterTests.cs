/*
 * Checks CameraPropertyFilter, which picks, orders and formats the entries of a camera info for
 * display by interface type, and its second pass that narrows such a list for an info view. Every
 * case starts from one full info built by CreateInfo, so each interface's test also proves that
 * the keys it should not show are dropped. The tests also pin the localized names of some keys and
 * the fallback for an unknown key.
 */
using System.Linq;
using Basler.Pylon;
using Basler.Pylon.Controls.Common.Cameras;
using Xunit;

namespace ElveDex.Tests.Basler
{
    public class CameraPropertyFilterTests
    {
        /// <summary>
        /// The keys are added in an order that matches none of the expected outputs, so any order a
        /// test asserts comes from the filter and not from the input; only the MAC address varies
        /// between calls.
        /// </summary>
        private static FakeCameraInfo CreateInfo(string macAddress)
        {
            return new FakeCameraInfo
            {
                { CameraInfoKey.DeviceMacAddress, macAddress },
                { CameraInfoKey.SpeedSupportBitmask, "4" },
                { CameraInfoKey.SerialNumber, "21234567" },
                { CameraInfoKey.FriendlyName, "Basler acA1300 (21234567)" },
                { CameraInfoKey.DeviceIpAddress, "192.168.0.10" },
                { CameraInfoKey.ModelName, "acA1300-30gm" },
                { CameraInfoKey.DeviceGUID, "{GUID}" },
                { CameraInfoKey.VendorName, "Basler" }
            };
        }

        [Fact]
        public void GigE_cameras_show_base_keys_then_network_keys_in_order_with_a_formatted_mac_address()
        {
            var properties = CameraPropertyFilter.Filter(DeviceType.GigE, CreateInfo("00305311A2B4"));

            Assert.Equal(
                new[] { CameraInfoKey.VendorName, CameraInfoKey.ModelName, CameraInfoKey.SerialNumber, CameraInfoKey.DeviceIpAddress, CameraInfoKey.DeviceMacAddress },
                properties.Select(x => x.Name));
            // The twelve characters "00305311A2B4" are split into six pairs joined by colons,
            // giving "00:30:53:11:A2:B4".
            Assert.Equal("00:30:53:11:A2:B4", properties.Last().Value);
            // Index 2 is SerialNumber, the third key in the order asserted above.
            Assert.Equal("Serial number", properties[2].LocalizedName);
            Assert.Equal("MAC address", properties.Last().LocalizedName);
        }

        [Theory]
        [InlineData(DeviceType.Usb, "VendorName ModelName SerialNumber DeviceGUID SpeedSupportBitmask")]
        [InlineData(DeviceType.CameraLink, "VendorName ModelName SerialNumber")]
        public void Other_interfaces_show_their_own_keys(string interfaceType, string names)
        {
            var properties = CameraPropertyFilter.Filter(interfaceType, CreateInfo("00305311A2B4"));

            // Names are joined with single spaces, so the strings above fix both the set and the
            // order: USB adds DeviceGUID and SpeedSupportBitmask after the three base keys, Camera
            // Link shows the base keys only.
            Assert.Equal(names, string.Join(" ", properties.Select(x => x.Name)));
        }

        [Fact]
        public void A_short_mac_address_is_left_as_it_is()
        {
            // "0030" has only four characters, so it is not split into pairs and comes back
            // unchanged.
            var properties = CameraPropertyFilter.Filter(DeviceType.GigE, CreateInfo("0030"));

            Assert.Equal("0030", properties.Last().Value);
        }

        [Fact]
        public void The_info_view_keeps_the_serial_number_and_adds_the_interface_last()
        {
            var all = CameraPropertyFilter.Filter(DeviceType.Usb, CreateInfo("00305311A2B4"));

            // The input is the five-entry USB list; of those, only SerialNumber is kept, and an
            // Interface entry holding the given text is appended after it.
            var info = CameraPropertyFilter.FilterPropertiesForInfo("USB 3.0", all);

            Assert.Equal(new[] { "SerialNumber:21234567", "Interface:USB 3.0" }, info.Select(x => x.Name + ":" + x.Value));
            Assert.Equal("Interface", info.Last().LocalizedName);
            // A key with no localized name falls back to the key itself.
            Assert.Equal("NoSuchKey", new Property("NoSuchKey", "1").LocalizedName);
        }
    }
}
