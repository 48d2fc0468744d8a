/*
 * Base for every part wrapper: it holds the owning MvisxPackage, the underlying PackagePart and
 * the relationship id under which its parent reaches it. It manages its own child parts through
 * the same id-keyed Parts cache that the package uses. AddPart creates the part, the relationship
 * from this part and the wrapper, in that order, and GetPart builds a wrapper on first access.
 * Save recurses through cached children before the part's own SaveOverride. The extension class
 * adds TIFF reading and writing for image parts, and links from layer and calibration parts to
 * image versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public abstract class MvisxPart : MvisxPartContainer
    {
        private readonly MvisxPackage package;
        private readonly PackagePart part;
        /// <summary>
        /// The relationship id from the parent (the package or a parent part), also used as this
        /// wrapper's key in the parent's Parts cache.
        /// </summary>
        private readonly string id;

        internal MvisxPart(MvisxPackage package, PackagePart part, string id)
        {
            this.package = package;
            this.part = part;
            this.id = id;
        }

        public string Id
        {
            get { return this.id; }
        }

        public MvisxPackage Package
        {
            get { return this.package; }
        }

        internal PackagePart Part
        {
            get { return this.part; }
        }

        /// <summary>
        /// Children are saved before this part's own SaveOverride, so a parent's save runs after
        /// all its descendants.
        /// </summary>
        internal void Save()
        {
            foreach (MvisxPart part in this.Parts.Values)
                part.Save();

            this.SaveOverride();
        }

        /// <summary>
        /// Hook for subclasses that hold content in memory; the base writes nothing.
        /// </summary>
        protected virtual void SaveOverride() { }

        /// <summary>
        /// Removes a direct child: it drops the cached wrapper, deletes the relationship from this
        /// part, then deletes the target part from the package.
        /// </summary>
        public void Remove(MvisxPart mvisxPart)
        {
            this.Parts.Remove(mvisxPart.Id);
            PackagePart packagePart = mvisxPart.Part;
            this.part.DeleteRelationship(mvisxPart.Id);
            this.part.Package.DeletePart(packagePart.Uri);
        }

        /// <summary>
        /// Deletes only the relationship; the wrapper stays in the shared table.
        /// </summary>
        public void Remove(MvisxExternalRelationship relationship)
        {
            this.part.DeleteRelationship(relationship.Id);
        }

        /// <summary>
        /// Replaces the part's content: FileMode.Create truncates it, and the copy starts at the
        /// source stream's current position.
        /// </summary>
        public void FeedData(Stream sourceStream)
        {
            using (Stream destinationStream = this.GetStream(FileMode.Create, FileAccess.Write))
            {
                sourceStream.CopyTo(destinationStream);
            }
        }

        public Stream GetStream()
        {
            return this.part.GetStream();
        }

        public Stream GetStream(FileMode mode)
        {
            return this.part.GetStream(mode);
        }

        public Stream GetStream(FileMode mode, FileAccess access)
        {
            return this.part.GetStream(mode, access);
        }

        /// <summary>
        /// The cache is consulted first; otherwise the relationship id is resolved to its target
        /// part and wrapped. Returns null for an unknown id, and the cast throws if a cached
        /// wrapper is of another type.
        /// </summary>
        public T GetPart<T>(string relationshipId) where T : MvisxPart
        {
            MvisxPart part;
            if (this.Parts.TryGetValue(relationshipId, out part))
                return (T)part;

            if (this.Part.RelationshipExists(relationshipId))
            {
                PackageRelationship packageRelationship = this.Part.GetRelationship(relationshipId);
                PackagePart packagePart = this.Part.Package.GetPart(packageRelationship.TargetUri);
                return this.AddPartCore<T>(this.Package, packagePart, relationshipId);
            }
            return null;
        }

        /// <summary>
        /// Same as the package version, but over this part's relationships.
        /// </summary>
        public IEnumerable<MvisxExternalRelationship> GetExternalRelationships(string relationshipType)
        {
            return this.Part.GetRelationshipsByType(relationshipType)
                .Where(relationship => relationship.TargetMode == TargetMode.External)
                .Select(relationship => MvisxPartContainer.ExternalRelationships.GetValue(relationship, rel => new MvisxExternalRelationship(this, rel)));
        }

        /// <summary>
        /// Rejects an id already used by a relationship from this part. Compression falls back to
        /// the package's DefaultCompression when none is passed.
        /// </summary>
        protected T AddPart<T>(Uri partUri, string contentType, string relationshipType,
            string relationshipId, CompressionOption? compression = default(CompressionOption?)) where T : MvisxPart
        {
            if (this.Part.RelationshipExists(relationshipId))
                throw new InvalidOperationException("Part with the specified relationshipId already exists in the package.");

            PackagePart packagePart = this.Part.Package.CreatePart(partUri, contentType, compression ?? this.package.DefaultCompression);
            // The relationship is created from this part, not from the package, so the child is
            // found only through this part's GetPart.
            this.Part.CreateRelationship(partUri, TargetMode.Internal, relationshipType, relationshipId);
            return this.AddPartCore<T>(this.Package, packagePart, relationshipId);
        }

        /// <summary>
        /// Same as the package-level method, but the relationship belongs to this part.
        /// </summary>
        protected MvisxExternalRelationship AddExternalRelationship(Uri uri, string relationshipType, string id)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            if (relationshipType == null) throw new ArgumentNullException("relationshipType");
            if (id == null) throw new ArgumentNullException("id");

            PackageRelationship relationship = this.Part.CreateRelationship(uri, TargetMode.External, relationshipType, id);
            MvisxExternalRelationship mvisxRelationship = new MvisxExternalRelationship(this, relationship);
            MvisxPartContainer.ExternalRelationships.Add(relationship, mvisxRelationship);

            return mvisxRelationship;
        }
    }

    public static class MvisxPartExtensions
    {
        /// <summary>
        /// Decodes only the first frame. OnLoad reads the pixels before the stream is disposed, and
        /// IgnoreImageCache avoids reusing a previously decoded image.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource GetImage<T>(this T part)
            where T : MvisxPart, IImagePart
        {
            using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                System.Windows.Media.Imaging.BitmapDecoder decoder = System.Windows.Media.Imaging.BitmapDecoder.Create(stream, System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat | System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);
                return decoder.Frames[0];
            }
        }

        /// <summary>
        /// Completes when the decoder reports that the download finished or failed. If the decoder
        /// is not downloading, the task completes at once with the first frame.
        /// </summary>
        public static System.Threading.Tasks.Task<System.Windows.Media.Imaging.BitmapSource> GetImageAsync<T>(this T part)
            where T : MvisxPart, IImagePart
        {
            using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                System.Threading.Tasks.TaskCompletionSource<System.Windows.Media.Imaging.BitmapSource> tcs =
                    new System.Threading.Tasks.TaskCompletionSource<System.Windows.Media.Imaging.BitmapSource>();

                System.Windows.Media.Imaging.BitmapDecoder bitmapDecoder = System.Windows.Media.Imaging.BitmapDecoder.Create(stream,
                    System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat | System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache, System.Windows.Media.Imaging.BitmapCacheOption.OnLoad);

                bitmapDecoder.DownloadCompleted += (s, e) =>
                {
                    tcs.TrySetResult(bitmapDecoder.Frames[0]);
                };
                bitmapDecoder.DownloadFailed += (s, e) =>
                {
                    tcs.TrySetException(e.ErrorException);
                };

                if (bitmapDecoder.IsDownloading == false)
                {
                    tcs.TrySetResult(bitmapDecoder.Frames[0]);
                }

                return tcs.Task;
            }
        }

        /// <summary>
        /// Writes the image as a single-frame TIFF; FileMode.Create replaces any earlier content of
        /// the part.
        /// </summary>
        public static void SetImage<T>(this T part, System.Windows.Media.Imaging.BitmapSource image)
            where T : MvisxPart, IImagePart
        {
            System.Windows.Media.Imaging.TiffBitmapEncoder tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
            System.Windows.Media.Imaging.BitmapFrame tiffFrame = System.Windows.Media.Imaging.BitmapFrame.Create(image);
            tiffEncoder.Frames.Add(tiffFrame);

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                tiffEncoder.Save(stream);
            }
        }

        /// <summary>
        /// Links a layer to an image version with an id built from both ids, for example
        /// "layer_bitmap_&lt;guid&gt;_to_version_0000000003". Linking the same pair again reuses
        /// that id.
        /// </summary>
        public static string AddVersionRelationship<T>(this T layerPart, MvisxImageVersionPart versionPart)
            where T : MvisxPart, ILayerPart
        {
            string relationshipId = string.Format("layer_{0}_to_{1}", layerPart.Id, versionPart.Id);
            layerPart.Part.CreateRelationship(versionPart.Part.Uri, TargetMode.Internal, "http://schemas.caldatro.com/mvisx/2014/relationships/layer/version", relationshipId);
            return relationshipId;
        }

        /// <summary>
        /// Same link for calibrations, without the "layer_" prefix, for example
        /// "calibration_&lt;guid&gt;_to_version_0000000001".
        /// </summary>
        public static string AddVersionRelationship(this MvisxCalibrationPart calibrationPart, MvisxImageVersionPart versionPart)
        {
            string relationshipId = string.Format("{0}_to_{1}", calibrationPart.Id, versionPart.Id);
            calibrationPart.Part.CreateRelationship(versionPart.Part.Uri, TargetMode.Internal, "http://schemas.caldatro.com/mvisx/2014/relationships/calibration/version", relationshipId);
            return relationshipId;
        }

        /// <summary>
        /// Matches the layer's version links with the main part's version relationships by target
        /// URI, then wraps each match through the main part. Links to parts that are not registered
        /// versions drop out.
        /// </summary>
        public static IEnumerable<MvisxImageVersionPart> GetAssociatedVersions<T>(this T layerPart)
            where T : MvisxPart, ILayerPart
        {
            var associations = layerPart.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/layer/version");
            // Reads MainPart at call time, so the package needs a main part even though the join
            // itself runs lazily.
            var versions = layerPart.Package.MainPart.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version");
            return from association in associations
                join version in versions
                    on association.TargetUri equals version.TargetUri
                select layerPart.Package.MainPart.GetPart<MvisxImageVersionPart>(version.Id);
        }

        /// <summary>
        /// Same matching as for layers, using the calibration-to-version relationship type.
        /// </summary>
        public static IEnumerable<MvisxImageVersionPart> GetAssociatedVersions(this MvisxCalibrationPart calibrationPart)
        {
            var associations = calibrationPart.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/calibration/version");
            var versions = calibrationPart.Package.MainPart.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version");
            return from association in associations
                   join version in versions
                       on association.TargetUri equals version.TargetUri
                   select calibrationPart.Package.MainPart.GetPart<MvisxImageVersionPart>(version.Id);
        }
    }
}
