/*
 * Exercises four shared pieces of the common library through small test doubles: URI resolution
 * through a provider base class, counter-based names for snapshot and recording files, XML round
 * trips of calibrations, and a property change watcher. The resolver test registers one provider
 * under a scheme and two file extensions, then resolves URIs the provider generated itself as well
 * as plain file URIs. The naming test runs in a fresh temporary folder, deleted in the finally
 * block even when an assertion fails, so files placed there can steer the counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.UriResolution;
using ElveDex.VideoRecording;
using Xunit;

namespace ElveDex.Tests.Common
{
    public class ModelsAndUriTests
    {
        /// <summary>
        /// Holds whatever the provider base hands over, so a test can cast the resolver's result
        /// and inspect the parsed URI and values.
        /// </summary>
        private class Parameters : IDocumentFactoryParameters
        {
            public Uri Uri { get; set; }
            public IDictionary<string, object> Values { get; set; }
        }

        /// <summary>
        /// One optional int parameter named zoom, no other parameters, and img as the scheme
        /// written into generated URIs.
        /// </summary>
        private class ImageUriProvider : UriProviderBase
        {
            public override IEnumerable<UriParameterInfo> SupportedParameters
            {
                get { return new[] { new UriParameterInfo("zoom", typeof(int), false) }; }
            }

            public override bool SupportsUnknownParameters { get { return false; } }

            public override string DefaultScheme { get { return "img"; } }

            protected override IDocumentFactoryParameters CreateDocumentFactoryParameters(Uri uri, IDictionary<string, object> parameters)
            {
                return new Parameters { Uri = uri, Values = parameters };
            }
        }

        [Fact]
        public void UriResolverFindsProviderBySchemeAndByFileExtension()
        {
            var resolver = new UriResolver();
            var provider = new ImageUriProvider();
            resolver.RegisterUriProviderForScheme(provider, "img");
            // One extension has a leading dot and is in upper case; the cells.tif assertion below
            // relies on the lookup ignoring both.
            resolver.RegisterUriProviderForFileExtensions(provider, "png", ".TIF");

            // The zoom value travels as URI text and must come back as the int 3, typed by the
            // provider's parameter declaration.
            var byScheme = (Parameters)resolver.ResolveDocumentUri(provider.GenerateUri("/a/b.png", new Dictionary<string, object> { { "zoom", 3 } }));
            Assert.Equal(3, byScheme.Values["zoom"]);

            // A file URI is matched by its extension and handed on under the provider's default
            // scheme, keeping its path.
            var byExtension = (Parameters)resolver.ResolveDocumentUri(new Uri("file:///data/cells.tif"));
            Assert.Equal("img", byExtension.Uri.Scheme);
            Assert.EndsWith("/data/cells.tif", byExtension.Uri.AbsolutePath);

            // An http URI is neither a registered scheme nor a file path, so its .png extension
            // doesn't match and the result is null rather than an exception.
            Assert.Null(resolver.ResolveDocumentUri(new Uri("http://host/cells.png")));
            Assert.Throws<ArgumentException>(() => resolver.ResolveDocumentUri(new Uri("cells.png", UriKind.Relative)));
            // IMG collides with the img registration, so scheme names compare without case.
            Assert.Throws<ArgumentException>(() => resolver.RegisterUriProviderForScheme(provider, "IMG"));
        }

        [Fact]
        public void SnapshotAndRecordingFileNamesFollowTheirTemplates()
        {
            var folder = Path.Combine(Path.GetTempPath(), "elvedex-names-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                var snapshot = new SnapshotSettings
                {
                    FileType = SnapshotImageTypes.Jpeg, AutoSaveSnapshotToFile = true, FilePath = folder,
                    Format = "{Prefix}_{DateTime:yyyy}_{Counter}", Prefix = "Snap", InitialCounterValue = 7
                };
                var recording = new RecordingSettings
                {
                    FileType = VideoFileType.Avi, FilePath = folder, Format = "{Prefix}-{Counter}", Prefix = "Video", InitialCounterValue = 1
                };
                File.WriteAllText(Path.Combine(folder, "Video-1.avi"), string.Empty);
                bool changed;

                // Counter 7 is used as is and the year comes from the format's DateTime part; the
                // setting then moves on to 8.
                Assert.Equal(Path.Combine(folder, "Snap_" + DateTime.Now.Year + "_7.jpg"), snapshot.GetSnapshotFile(out changed));
                Assert.Equal(8, snapshot.InitialCounterValue);
                // Video-1.avi exists, so 1 is skipped and 2 used, leaving the counter at 3.
                Assert.Equal(Path.Combine(folder, "Video-2.avi"), recording.GetRecordingFile(out changed));
                Assert.Equal(3, recording.InitialCounterValue);

                recording.Format = "{Prefix}";
                File.WriteAllText(Path.Combine(folder, "Video.avi"), string.Empty);
                // With no counter in the format the only candidate is Video.avi, which exists, so
                // no free name can be made.
                Assert.Throws<FormatException>(() => recording.GetRecordingFile(out changed));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CalibrationsSurviveSaveAndLoad()
        {
            var calibrations = new CalibrationsList
            {
                CalibrationsList.NoneCalibration,
                new CalibrationModel { Id = Guid.NewGuid(), Name = "40x", Unit = LengthUnit.Micrometer, Coefficient = 0.25 }
            };

            var loaded = XmlSerializerHelper.Deserialize<CalibrationsList>(XmlSerializerHelper.Serialize(calibrations));
            var single = XmlSerializerHelper.CatelDeserialize<CalibrationModel>(XmlSerializerHelper.CatelSerialize(calibrations[1]));

            // Compared element by element, so the models' equality must hold after the round trip,
            // the built-in None entry included.
            Assert.Equal(calibrations, loaded);
            Assert.Equal(new[] { "None", "40x" }, new[] { loaded[0].Name, loaded[1].Name });
            Assert.Equal(LengthUnit.Micrometer, loaded[1].Unit);
            Assert.Equal(0.25, loaded[1].Coefficient);
            Assert.Equal(calibrations[1].Id, single.Id);
            Assert.Equal(0.25, single.Coefficient);
        }

        /// <summary>
        /// Only Name raises PropertyChanged; replacing Child raises nothing, so child changes reach
        /// the root only through the nested watcher.
        /// </summary>
        private class Node : INotifyPropertyChanged
        {
            private string name;

            public event PropertyChangedEventHandler PropertyChanged;

            public Node Child { get; set; }

            public string Name
            {
                get { return name; }
                set { name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); }
            }
        }

        [Fact]
        public void ChangesWatcherReportsAChangeInsideAWatchedChild()
        {
            var root = new Node { Child = new Node() };
            // The root watches Child and builds a second watcher on the child's Name; the
            // assertion shows a change seen by the nested watcher marks the root as changed.
            var watcher = ChangesWatcher<Node>.Create(root)
                .WatchOn(x => x.Child, child => ChangesWatcher<Node>.Create(child).WatchOn(x => x.Name));

            root.Child.Name = "changed";

            Assert.True(watcher.HasChanges);
        }
    }
}
