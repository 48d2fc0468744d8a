/*
 * Tests the IKsPropertySet helpers against a fake driver that records where they place the
 * property identifier, the instance data and the value. SetValue and GetValue hand the driver one
 * buffer with the value inside its instance part, and a failing HRESULT from the driver comes back
 * as a COMException.
 */
using System;
using System.Runtime.InteropServices;
using DirectShowLib;
using ElveDex.Common.DS;
using Xunit;

namespace ElveDex.Tests.DirectShow
{
    public class KsPropertySetTests
    {
        /// <summary>
        /// Plays the capture driver: keeps one value per property and answers through the buffers
        /// the helpers hand over, as a kernel-streaming filter does.
        /// </summary>
        private class Driver : IKsPropertySet
        {
            /// <summary>
            /// The one stored value: Get writes it into the buffer and Set overwrites it, so a test
            /// can preset what the helper will read.
            /// </summary>
            public int Value;
            /// <summary>
            /// HRESULT that every call returns; zero unless a test sets it.
            /// </summary>
            public int Hr;
            public int InstanceOffset, InstanceLength, DataLength, WrittenFlags;
            public Guid PropertySet;
            public int Id;

            public int Set(Guid guidPropSet, int dwPropID, IntPtr pInstanceData, int cbInstanceData, IntPtr pPropData, int cbPropData)
            {
                Record(guidPropSet, dwPropID, pInstanceData, cbInstanceData, pPropData, cbPropData);
                // Offset 24 is the first int of the instance part and offset 28 the second; the
                // helper places the value and its flags there.
                Value = Marshal.ReadInt32(pPropData, 24);
                WrittenFlags = Marshal.ReadInt32(pPropData, 28);
                return Hr;
            }

            public int Get(Guid guidPropSet, int dwPropID, IntPtr pInstanceData, int cbInstanceData, IntPtr pPropData, int cbPropData, out int pcbReturned)
            {
                Record(guidPropSet, dwPropID, pInstanceData, cbInstanceData, pPropData, cbPropData);
                Marshal.WriteInt32(pPropData, 24, Value);
                // Reports the whole buffer as filled.
                pcbReturned = cbPropData;
                return Hr;
            }

            public int QuerySupported(Guid guidPropSet, int dwPropID, out KSPropertySupport pTypeSupport)
            {
                // Any call throws, so a helper that queried support first would fail these tests.
                throw new NotSupportedException();
            }

            private void Record(Guid set, int id, IntPtr instance, int instanceLength, IntPtr data, int dataLength)
            {
                PropertySet = set;
                Id = id;
                // The pointer difference means something only because the helpers pass an instance
                // pointer into the same buffer as the data; a separate allocation would give an
                // arbitrary offset.
                InstanceOffset = (int)(instance.ToInt64() - data.ToInt64());
                InstanceLength = instanceLength;
                DataLength = dataLength;
            }
        }

        [Fact]
        public void ValuesRoundTripThroughTheDataPartOfOneBuffer()
        {
            var driver = new Driver();

            driver.SetValue(PropertySetIds.VidCapVideoProcAmp, KsPropertyVidCapVideoProcAmp.PowerlineFrequency, (int)VideoProcAmpPowerLineFrequency.Frequency60Hz);

            Assert.Equal(PropertySetIds.VidCapVideoProcAmp, driver.PropertySet);
            // 13 is PowerlineFrequency's id in the VideoProcAmp set, and 60 Hz arrives as 2.
            Assert.Equal(13, driver.Id);
            Assert.Equal(2, driver.Value);
            Assert.Equal((int)KsPropertyVideoProcAmpFlags.Manual, driver.WrittenFlags);
            // The instance data is the 16 bytes that follow the identifier in the 40-byte buffer.
            Assert.Equal(24, driver.InstanceOffset);
            Assert.Equal(16, driver.InstanceLength);
            Assert.Equal(40, driver.DataLength);

            // With the value preset, GetValue can return 1 only by reading it back from offset 24
            // of the buffer that Get fills.
            driver.Value = 1;
            Assert.Equal(1, driver.GetValue(PropertySetIds.VidCapCameraControl, KsPropertyVidCapCameraControl.AutoExposurePriority));
            Assert.Equal(19, driver.Id);
        }

        [Fact]
        public void AFailingHResultBecomesAnException()
        {
            var driver = new Driver { Hr = HResult.PropIdUnsupported };

            // PropIdUnsupported is a failure code, and both helpers turn it into a COMException;
            // the four-argument SetValue passes 2 as its flags.
            Assert.False(new HResult(driver.Hr).Success);
            Assert.Throws<COMException>(() => driver.GetValue(PropertySetIds.VidCapVideoControl, 12));
            Assert.Throws<COMException>(() => driver.SetValue(PropertySetIds.VidCapVideoControl, 12, 5, 2));
            // A positive code such as 1 still counts as success.
            Assert.True(((HResult)1).Success);
        }
    }
}
