/*
 * Values exposes the base's settings dictionary through an indexer that calls OnChanged after each
 * write. One test serializes to XML and back and checks that values keep their types. The other
 * checks that a burst of writes raises Changed only once, after a delay.
 */
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using ElveDex.Camera.ZENNOZA;
using Xunit;

namespace ElveDex.Tests.Zennoza
{
    // CameraSettings itself reads System.Windows.Media.PixelFormats (PresentationCore, not on
    // Mono); its base holds the storage, the XML form and the delayed Changed that saves a camera.
    public class CameraSettingsBaseTests
    {
        /// <summary>
        /// Subclassed only to reach the protected settings storage and OnChanged.
        /// </summary>
        public class Values : CameraSettingsBase
        {
            public object this[string key]
            {
                get { return settings[key]; }
                set { settings[key] = value; OnChanged(); }
            }
        }

        [Fact]
        public void ValuesComeBackFromXmlWithTheirTypes()
        {
            var values = new Values { ["Contrast"] = 16, ["FlipMode"] = "FLIP_UPDOWN", ["Resolution"] = "1280 x 1024" };
            var serializer = new XmlSerializer(typeof(Values));
            var writer = new StringWriter();
            serializer.Serialize(writer, values);

            var copy = (Values) serializer.Deserialize(new StringReader(writer.ToString()));

            // The int cast succeeds only if Contrast came back as an int, not as its text.
            Assert.Equal(16, (int) copy["Contrast"]);
            Assert.Equal("FLIP_UPDOWN", copy["FlipMode"]);
            Assert.Equal("1280 x 1024", copy["Resolution"]);
        }

        [Fact]
        public void BurstOfChangesRaisesChangedOnceAfterTheDelay()
        {
            var count = 0;
            var values = new Values();
            values.Changed += (s, e) => Interlocked.Increment(ref count);

            values["Gain"] = 30;
            values["Gain"] = 31;
            values["GainR"] = 600;
            // Changed is not raised during the writes themselves.
            Assert.Equal(0, count);

            // Waits up to two seconds for the first Changed, then 400 ms more to make sure no
            // second one follows for the same burst.
            Assert.True(SpinWait.SpinUntil(() => count > 0, 2000));
            Thread.Sleep(400);
            Assert.Equal(1, count);
        }
    }
}
