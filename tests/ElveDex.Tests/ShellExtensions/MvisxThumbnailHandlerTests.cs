/*
 * Each test writes a file at a unique temporary path and runs the example's Main with the input
 * path, a size of 96 and an output path. The file is either a package with or without a thumbnail
 * part, or plain text. The exit code and the PNG it writes are then checked. Dispose deletes both
 * files after every test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using Xunit;

namespace ElveDex.Tests.ShellExtensions
{
    // Each case runs the example, which hands the file to the handler as Explorer does.
    public class MvisxThumbnailHandlerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own pair of paths.
        /// </summary>
        private readonly string input = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mvisx");
        private readonly string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");

        public void Dispose()
        {
            File.Delete(input);
            File.Delete(output);
        }

        private void WritePackage(Bitmap thumbnail)
        {
            using (var stream = File.Create(input))
            using (var package = MvisxPackage.Create(stream))
            {
                package.AddMainPart();
                // Returning inside the using still disposes the package and the stream, leaving a
                // package with only a main part.
                if (thumbnail == null)
                    return;
                var data = new MemoryStream();
                thumbnail.Save(data, ImageFormat.Tiff);
                // Rewound so FeedData reads the TIFF data from its start.
                data.Position = 0;
                package.AddThumbnailPart().FeedData(data);
            }
        }

        [Fact]
        public void Thumbnail_part_is_scaled_to_the_size_asked_for_keeping_its_aspect_ratio()
        {
            using (var thumbnail = new Bitmap(60, 20))
            {
                using (var graphics = Graphics.FromImage(thumbnail))
                    graphics.Clear(Color.Red);
                WritePackage(thumbnail);
            }

            Assert.Equal(0, MvisxThumbnailExample.Program.Main(new[] { input, "96", output }));

            using (var png = new Bitmap(output))
            {
                // 60 x 20 scaled to fit 96 uses a factor of 1.6, giving 96 x 32.
                Assert.Equal(new Size(96, 32), png.Size);
                // The centre pixel must still carry the thumbnail's red.
                Assert.Equal(Color.Red.ToArgb(), png.GetPixel(48, 16).ToArgb());
            }
        }

        [Fact]
        public void Package_without_a_thumbnail_part_gives_no_image()
        {
            WritePackage(null);

            // Without a thumbnail part the example exits with 1 and writes no file.
            Assert.Equal(1, MvisxThumbnailExample.Program.Main(new[] { input, "96", output }));
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void File_that_is_not_a_package_gives_no_image()
        {
            File.WriteAllText(input, "not a package");

            Assert.Equal(1, MvisxThumbnailExample.Program.Main(new[] { input, "96", output }));
            Assert.False(File.Exists(output));
        }
    }
}
