/*
 * Checks the video player module as the program wires it: a Catel service locator gets the common
 * services, a language service that returns each key as its text, the info resolver and open-file
 * dialog provider, then the player module, whose startable is run once. The tests resolve video
 * paths to player documents, read the info pane's data from an AVI that the video recorder writes
 * into a per-instance temporary folder, and look up codec names. xUnit builds a new instance for
 * each test, so every test gets its own folder and locator, and Dispose deletes the folder.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading;
using Catel.IoC;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.IoC;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Services;
using ElveDex.VideoPlayer.UI;
using ElveDex.VideoPlayer.UI.Services;
using ElveDex.VideoPlayer.UI.ViewModels;
using ElveDex.VideoRecording;
using Xunit;
using Size = System.Windows.Size;

namespace ElveDex.Tests.VideoPlayer
{
    public class VideoPlayerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly IServiceLocator locator = new ServiceLocator().RegisterModule<CommonServicesModule>();
        private readonly Texts texts = new Texts();

        public VideoPlayerTests()
        {
            Directory.CreateDirectory(folder);
            locator.RegisterInstance(typeof(ILanguageService), texts);
            // The two services as the program's ServicesModule registers them.
            locator.RegisterType<IInfoResolver, InfoResolver>();
            locator.RegisterType<IOpenFileDialogProvider, OpenFileDialogProvider>();
            locator.RegisterModule<VideoPlayerModule>();
            // Single makes the constructor throw, failing every test, if the module exposes no
            // startable or more than one.
            locator.ResolveTypes<IStartable>().OfType<VideoPlayerModule.Startable>().Single().Start();
        }

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void Video_files_open_as_videoplayer_documents_of_their_path()
        {
            var resolver = locator.ResolveType<IUriResolver>();
            // The names include a space and an upper-case extension; each must still become a
            // player document whose local path is the file's own path.
            foreach (var name in new[] { "a clip.avi", "b.MOV", "c.mp4", "d.mpg", "e.wmv", "f.m4v", "g.mpeg" })
            {
                var path = Path.Combine(folder, name);
                var parameters = Assert.IsType<VideoDocumentFactoryParameters>(resolver.ResolveDocumentUri(new Uri(path)));
                Assert.Equal("videoplayer", parameters.Uri.Scheme);
                Assert.Equal(path, parameters.Uri.LocalPath);
            }

            // One provider answers both for the videoplayer scheme and for the video perceived
            // type.
            Assert.Same(resolver.GetUriProviderByScheme("videoplayer"), resolver.GetUriProviderByPerceivedType(PerceivedType.Video));
            // The texts are their keys, so the filter's description is the resource key, and the
            // file patterns follow the bar.
            Assert.StartsWith("ElveDex.VideoPlayer.UI:OpenFile:VideoFiles|", locator.ResolveType<IOpenFileDialogProvider>().GetFilter());
        }

        [Fact]
        public void Info_of_a_player_document_is_read_from_the_recording()
        {
            var file = Record();

            var info = Info(file);

            Assert.Equal("clip.avi", info.FileName);
            Assert.Equal(folder, info.Location);
            // Five frames 40 ms apart at 25 fps fill five slots, so the recording lasts 5 × 40 =
            // 200 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(200), info.Duration);
            Assert.Equal(new Size(32, 24), info.Resolution);
        }

        [Theory]
        [InlineData(0x44495658u, "Xvid MPEG-4 (XVID / 0x44495658)")]
        [InlineData(null, null)]
        public void FourCC_names_the_codec_from_the_embedded_table(uint? fourcc, string codec)
        {
            // None.avi is never created; the instance only serves as the target for invoking the
            // private lookup through reflection.
            var info = new VideoInfoViewModel(Path.Combine(folder, "none.avi"), texts);

            Assert.Equal(codec, typeof(VideoInfoViewModel).GetMethod("GetCodecFromFourCC", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(info, new object[] { fourcc }));
        }

        // The info pane's way: the provider registered for player documents, given the video's URI.
        private VideoInfoViewModel Info(string path)
        {
            var provider = locator.ResolveType<IInfoResolver>().GetInfoProvider(typeof(VideoPlayerViewModel));
            return Assert.IsType<VideoInfoViewModel>(provider.GetInfo(new Uri(path)));
        }

        // The resources of 034 are beyond Mono here (the assembly carries WPF's ThemeInfo
        // attribute), so the texts are their keys.
        private class Texts : ILanguageService
        {
            public string GetString(string resourceName) => resourceName;

            public string GetString(string resourceName, System.Globalization.CultureInfo cultureInfo) => resourceName;
        }

        // Five 32x24 frames at 25 fps, one per frame slot.
        private string Record()
        {
            var file = Path.Combine(folder, "clip.avi");
            var frames = new Subject<Frame>();
            var recorder = new VideoRecorder(frames, file, 32, 24, 25, VideoCodec.Raw, 1000000);
            recorder.Start();
            // Stamps are built from the recorder's private start time so that frame i lands
            // exactly in slot i, at i × 40 ms.
            var start = (DateTime)typeof(VideoRecorder).GetField("recordStartTime", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(recorder);
            for (var i = 0; i < 5; i++)
            {
                frames.OnNext(new Frame(new Bitmap(32, 24), start.AddMilliseconds(i * 40)));
            }

            // Stop drops what is still queued; Count falls before Take has removed the frame, so look at the items.
            var queue = (ICollection)typeof(VideoRecorder).GetField("queueFrameData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(recorder);
            Assert.True(SpinWait.SpinUntil(() => !queue.GetEnumerator().MoveNext(), 5000));
            recorder.Stop();
            return file;
        }
    }
}
