/*
 * Builds a standalone package through the same calls the program's encoder makes, then checks it
 * in three ways. Write creates the main part with a snapshot document and version 0, marks that
 * version as current, and adds bitmap, vector and calibration parts, each related to the version.
 * The version's document then points at those parts by id, and a thumbnail and extended properties
 * are added. One test saves the package to a file and reads back every part. Another runs the
 * validator on the untouched package, and a theory breaks one thing at a time and expects the
 * matching error id.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using ElveDex.Imaging.FileFormats.OpenXml;
using ElveDex.Imaging.FileFormats.OpenXml.Calibration;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;
using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.Snapshot;
using ElveDex.Imaging.FileFormats.OpenXml.Validation;
using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
using Xunit;
using CalibrationElement = ElveDex.Imaging.FileFormats.OpenXml.Calibration.CalibrationElement;
using CalibrationRef = ElveDex.Imaging.FileFormats.OpenXml.ImageVersion.CalibrationElement;
using VectorLayerElement = ElveDex.Imaging.FileFormats.OpenXml.VectorLayer.VectorLayerElement;
using VectorLayerRef = ElveDex.Imaging.FileFormats.OpenXml.ImageVersion.VectorLayerElement;

namespace ElveDex.Tests.Mvisx
{
    public class MvisxPackageTests
    {
        /// <summary>
        /// Bytes fed to the bitmap layer part; the read-back test compares them byte for byte with
        /// the part's stream.
        /// </summary>
        private static readonly byte[] Pixels = { 0x49, 0x49, 0x2A, 0, 1, 2, 3 };
        /// <summary>
        /// Bytes fed to the thumbnail part and compared in the same way with the ThumbnailPart read
        /// back.
        /// </summary>
        private static readonly byte[] Thumbnail = { 0x49, 0x49, 0x2A, 0, 9 };
        /// <summary>
        /// DateTimeOffset equality compares the UTC instant, so the read-back check passes even if
        /// the stored offset is written differently.
        /// </summary>
        private static readonly DateTimeOffset CreatedOn = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(2));

        // A standalone package joined as the program's encoder joins it; the vector layer is
        // edited after its document is set, so that edit reaches the file only through the save
        // on dispose.
        private static MvisxPackage Write(Stream stream)
        {
            // The main part must exist before the version, layer and calibration parts, since each
            // of them is added through it.
            var package = MvisxPackage.Create(stream);
            var main = package.AddMainPart();
            main.Document = new SnapshotElement();
            // Version index 0; the read-back test expects this part's id to be
            // "version_0000000000".
            var version = main.AddNewVersionPart(0);
            // Marking the version as current is what lets GetCurrentVersion find it after
            // reopening.
            main.SetCurrentVersion(version);

            var bitmap = main.AddNewBitmapLayerPart();
            // Each layer and the calibration are related to the version, so GetAssociatedVersions
            // on the reopened part yields exactly this version.
            bitmap.AddVersionRelationship(version);
            bitmap.FeedData(new MemoryStream(Pixels));

            var vector = main.AddNewVectorLayerPart();
            vector.AddVersionRelationship(version);
            vector.Document = new VectorLayerElement();
            vector.Document.GraphicPrimitives = new GraphicPrimitivesElement(
                new LineElement { Point1 = new Point(1, 2), Point2 = new Point(30.5, 40) },
                new CounterElement { Position = new Point(5, 6), CounterType = CounterType.Diamond, Value = 3, Size = 8 });
            // The counter configuration's CurrentValue 3 and Size 8 match the diamond counter in
            // the primitives, so the two stay consistent.
            vector.Document.Counters = new CountersElement(new CounterConfigElement { CounterType = CounterType.Diamond, CurrentValue = 3, Size = 8 });

            var calibration = main.AddNewCalibrationPart();
            calibration.AddVersionRelationship(version);
            // An isotropic scale of 0.25 micrometer per unit, named "10x"; both values are checked
            // after reopening.
            calibration.Document = new CalibrationElement
            {
                CalibrationName = "10x",
                Scale = new IsotropicScaleElement { Scale = 0.25, Unit = LengthUnit.Micrometer }
            };

            // The version document is written last because it refers to bitmap.Id, vector.Id and
            // calibration.Id, which exist only once those parts have been added.
            version.Document = new ImageVersionElement
            {
                CreatedOn = CreatedOn,
                Layers = new LayersElement
                {
                    BitmapLayers = new BitmapLayersElement(new BitmapLayerElement { FileRef = bitmap.Id, Blending = new NormalBlendingElement { Opacity = 0.5 } }),
                    VectorLayer = new VectorLayerRef { FileRef = vector.Id }
                },
                Calibration = new CalibrationRef { FileRef = calibration.Id }
            };

            package.AddThumbnailPart().FeedData(new MemoryStream(Thumbnail));
            package.AddExtendedPropertiesPart().Document = new ExtendedPropertiesElement
            {
                FileVersioning = new FileVersioningElement(FileVersioning.None),
                FormatVersion = new FormatVersionElement(FormatVersion.Version_1_0)
            };
            // Returned undisposed: the caller's using decides when the package is saved and
            // closed.
            return package;
        }

        /// <summary>
        /// Copies a part's whole stream into an array so its bytes can be compared with the array
        /// that was fed in.
        /// </summary>
        private static byte[] ReadAll(MvisxPart part)
        {
            using (var stream = part.GetStream())
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        [Fact]
        public void Package_saved_to_a_file_reads_back_every_part()
        {
            // A unique name per run, so a leftover or parallel file cannot be reopened by mistake;
            // the finally block removes it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mvisx");
            try
            {
                // The inner using disposes the package first, which saves it into the file stream
                // before that stream is closed; the empty body is deliberate.
                using (var stream = File.Create(path))
                using (Write(stream))
                {
                }

                // Reopened read-only from the file, so every check below sees only what the save
                // wrote.
                using (var stream = File.OpenRead(path))
                using (var package = MvisxPackage.Open(stream, FileAccess.Read))
                {
                    Assert.Equal(MvisxPackageType.Standalone, package.PackageType);
                    var main = package.MainPart;
                    Assert.NotNull(main.Document);

                    var version = main.GetCurrentVersion();
                    Assert.Equal("version_0000000000", version.Id);
                    Assert.Equal(CreatedOn, version.Document.CreatedOn);
                    var layers = version.Document.Layers;

                    var bitmap = main.GetBitmapLayerParts().Single();
                    var bitmapLayer = layers.BitmapLayers.Layers().Single();
                    Assert.Equal(bitmap.Id, bitmapLayer.FileRef);
                    Assert.Equal(0.5, Assert.IsType<NormalBlendingElement>(bitmapLayer.Blending).Opacity);
                    Assert.Equal(Pixels, ReadAll(bitmap));
                    // Assert.Same requires the relationship to resolve to the very object
                    // GetCurrentVersion returned, not merely an equal one.
                    Assert.Same(version, bitmap.GetAssociatedVersions().Single());

                    var vector = main.GetVectorLayerParts().Single();
                    Assert.Equal(vector.Id, layers.VectorLayer.FileRef);
                    Assert.Same(version, vector.GetAssociatedVersions().Single());
                    // Primitives come back in the order they were written: the line first, then
                    // the counter.
                    var primitives = vector.Document.GraphicPrimitives.Elements<GraphicPrimitiveElement>().ToArray();
                    Assert.Equal(new Point(30.5, 40), Assert.IsType<LineElement>(primitives[0]).Point2);
                    var counter = Assert.IsType<CounterElement>(primitives[1]);
                    // Anonymous types compare property by property, so type, value and position
                    // are checked in one assertion.
                    Assert.Equal(new { Type = CounterType.Diamond, Value = 3, Position = new Point(5, 6) }, new { Type = counter.CounterType, counter.Value, counter.Position });
                    Assert.Equal(3, vector.Document.Counters.Counter(CounterType.Diamond).CurrentValue);

                    var calibration = main.GetCalibrationParts().Single();
                    Assert.Equal(calibration.Id, version.Document.Calibration.FileRef);
                    Assert.Same(version, calibration.GetAssociatedVersions().Single());
                    Assert.Equal("10x", calibration.Document.CalibrationName);
                    var scale = Assert.IsType<IsotropicScaleElement>(calibration.Document.Scale);
                    Assert.Equal(new { Scale = 0.25, Unit = LengthUnit.Micrometer }, new { scale.Scale, scale.Unit });

                    Assert.Equal(Thumbnail, ReadAll(package.ThumbnailPart));
                    var properties = package.ExtendedPropertiesPart.Document;
                    Assert.Equal(FileVersioning.None, properties.FileVersioning.Versioning);
                    Assert.Equal(FormatVersion.Version_1_0, properties.FormatVersion.FormatVersion);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Validator_finds_no_error_in_the_written_package()
        {
            // Validated in memory without saving; each error is turned into "Id: description" so a
            // failure lists what was found.
            using (var package = Write(new MemoryStream()))
            {
                Assert.Empty(new MvisxValidator().Validate(package).Select(e => e.Id + ": " + e.Desciption));
            }
        }

        /// <summary>
        /// Each case breaks one thing in a freshly written package; Contains only requires that the
        /// expected id be among the errors, so others may be reported too.
        /// </summary>
        [Theory]
        [InlineData("extended properties part removed", ValidationErrors.Package.MissingRequiredPart)]
        [InlineData("bitmap layer reference broken", ValidationErrors.Semantic.BrokenImageVersionLink)]
        [InlineData("image version part removed", ValidationErrors.Package.MissingPartRelationshipTarget)]
        [InlineData("vector layer off its schema", ValidationErrors.Schema.SchemaViolation)]
        [InlineData("calibration off its schema", ValidationErrors.Schema.SchemaViolation)]
        public void Validator_reports_what_is_wrong_in_a_broken_package(string fault, string errorId)
        {
            using (var package = Write(new MemoryStream()))
            {
                var main = package.MainPart;
                switch (fault)
                {
                    case "extended properties part removed":
                        package.Remove(package.ExtendedPropertiesPart);
                        break;
                    case "bitmap layer reference broken":
                        // The bitmap reference now names an id that no part carries.
                        main.GetCurrentVersion().Document.Layers.BitmapLayers.Layers().Single().FileRef = "bitmap_gone";
                        break;
                    case "image version part removed":
                        // Removing the version part leaves the main part's relationship pointing
                        // at a part that is gone.
                        main.Remove(main.GetCurrentVersion());
                        break;
                    case "vector layer off its schema":
                        // The first primitive gets an IsSelected value that the vector layer
                        // schema is expected to reject.
                        main.GetVectorLayerParts().Single().Document.GraphicPrimitives.Elements().First()
                            .SetAttributeValue(MvisxNamespaces.VectorLayer + "IsSelected", "maybe");
                        break;
                    case "calibration off its schema":
                        // An attribute named Magnification is added to the calibration root, which
                        // the test expects to break the calibration schema.
                        main.GetCalibrationParts().Single().Document.SetAttributeValue(MvisxNamespaces.Calibration + "Magnification", 10);
                        break;
                }

                var errors = new MvisxValidator().Validate(package).ToList();
                // Besides the id, every matching error must carry a non-empty description.
                Assert.Contains(errors, e => e.Id == errorId && !string.IsNullOrEmpty(e.Desciption));
            }
        }
    }
}
