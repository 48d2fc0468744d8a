/*
 * Opens or creates an OPC package through System.IO.Packaging and exposes its three package-level
 * parts as lazily created, cached wrappers under fixed relationship ids. These parts are the main
 * part, the thumbnail and the extended properties. A package-type relationship points at one of
 * two URNs to record whether the package is standalone or linked. Wrappers created or found here
 * are kept in the inherited Parts cache. Disposal walks that cache to save each wrapper before
 * closing the package, so wrapper contents reach the stream only on Dispose and only when AutoSave
 * is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxPackage : MvisxPartContainer, IDisposable
    {
        /// <summary>
        /// The underlying package; it is closed by Dispose.
        /// </summary>
        private readonly Package package;
        /// <summary>
        /// Set once the package has been closed, so later Dispose calls do nothing.
        /// </summary>
        private bool isSaved;

        private MvisxPackage(Package package)
        {
            if (package == null) throw new ArgumentNullException("package");
            this.package = package;
            // A read-only package never saves wrappers on Dispose by default, since writing to it
            // would fail.
            this.AutoSave = package.FileOpenAccess != FileAccess.Read;
            this.DefaultCompression = CompressionOption.Normal;
        }

        /// <summary>
        /// Returns the cached wrapper when one exists; otherwise follows the package relationship
        /// "main" and wraps its target. Returns null when neither exists.
        /// </summary>
        public MvisxMainPart MainPart
        {
            get
            {
                MvisxPart part;
                if (this.Parts.TryGetValue("main", out part))
                    return (MvisxMainPart) part;

                if (this.package.RelationshipExists("main"))
                {
                    PackageRelationship relationship = this.package.GetRelationship("main");
                    PackagePart packagePart = this.package.GetPart(relationship.TargetUri);
                    return this.AddPartCore<MvisxMainPart>(this, packagePart, "main");
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as MainPart, for the relationship id "thumbnail".
        /// </summary>
        public MvisxThumbnailPart ThumbnailPart
        {
            get
            {
                MvisxPart part;
                if (this.Parts.TryGetValue("thumbnail", out part))
                    return (MvisxThumbnailPart) part;

                if (this.package.RelationshipExists("thumbnail"))
                {
                    PackageRelationship relationship = this.package.GetRelationship("thumbnail");
                    PackagePart packagePart = this.package.GetPart(relationship.TargetUri);
                    return this.AddPartCore<MvisxThumbnailPart>(this, packagePart, "thumbnail");
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as MainPart, for the relationship id "extendedProperties".
        /// </summary>
        public MvisxExtendedPropertiesPart ExtendedPropertiesPart
        {
            get
            {
                MvisxPart part;
                if (this.Parts.TryGetValue("extendedProperties", out part))
                    return (MvisxExtendedPropertiesPart)part;

                if (this.package.RelationshipExists("extendedProperties"))
                {
                    PackageRelationship relationship = this.package.GetRelationship("extendedProperties");
                    PackagePart packagePart = this.package.GetPart(relationship.TargetUri);
                    return this.AddPartCore<MvisxExtendedPropertiesPart>(this, packagePart, "extendedProperties");
                }
                return null;
            }
        }

        public PackageProperties Properties
        {
            get { return this.package.PackageProperties; }
        }

        /// <summary>
        /// Returns null both when the package has no "packageType" relationship and when its target
        /// is neither known URN.
        /// </summary>
        public MvisxPackageType? PackageType
        {
            get
            {
                if (this.Package.RelationshipExists("packageType"))
                {
                    PackageRelationship packageTypeRelationship = this.Package.GetRelationship("packageType");
                    // Uri.Equals compares whole URIs, so the target must match the URN exactly.
                    if (MvisxPackage.StandalonePackageTypeUrn.Equals(packageTypeRelationship.TargetUri))
                        return MvisxPackageType.Standalone;
                    if (MvisxPackage.LinkedPackageTypeUrn.Equals(packageTypeRelationship.TargetUri))
                        return MvisxPackageType.Linked;
                }
                return null;
            }
        }

        /// <summary>
        /// When true, Dispose saves every cached wrapper before closing; set from the access mode
        /// at open time.
        /// </summary>
        public bool AutoSave { get; set; }
        /// <summary>
        /// Compression for XML parts created without an explicit option; thumbnails and bitmap
        /// layers pass NotCompressed instead.
        /// </summary>
        public CompressionOption DefaultCompression { get; set; }

        internal Package Package
        {
            get { return this.package; }
        }

        /// <summary>
        /// A fixed URN exposed for callers to use as an external image target in place of a real
        /// location.
        /// </summary>
        public static readonly Uri AutoResolveExternalImage = new Uri("urn:x-mvisx:auto-resolve");

        private static readonly Uri StandalonePackageTypeUrn = new Uri("urn:x-mvisx:package-type:standalone");
        private static readonly Uri LinkedPackageTypeUrn = new Uri("urn:x-mvisx:package-type:linked");

        /// <summary>
        /// Writes the package-type relationship at once, so every package made here reports a
        /// PackageType.
        /// </summary>
        public static MvisxPackage Create(Stream stream, MvisxPackageType packageType = MvisxPackageType.Standalone, bool overwrite = false)
        {
            // Rejects cast integers that match no enum member before the stream is touched.
            if (Enum.IsDefined(typeof(MvisxPackageType), packageType) == false)
                throw new ArgumentException("Invalid enum value.", "packageType");

            // With overwrite set, FileMode.Create is used in place of CreateNew.
            Package package = Package.Open(stream,
                (overwrite ? FileMode.Create : FileMode.CreateNew), FileAccess.ReadWrite);
            // Mono's Package makes the empty relationship part before it first reads the
            // relationships, and then fails to read it; reading them first avoids that.
            package.GetRelationships();

            switch (packageType)
            {
                case MvisxPackageType.Standalone:
                    package.CreateRelationship(MvisxPackage.StandalonePackageTypeUrn, TargetMode.External,
                        "http://schemas.caldatro.com/mvisx/2014/relationships/package/type", "packageType");
                    break;
                case MvisxPackageType.Linked:
                    package.CreateRelationship(MvisxPackage.LinkedPackageTypeUrn, TargetMode.External,
                        "http://schemas.caldatro.com/mvisx/2014/relationships/package/type", "packageType");
                    break;
                // Reached only by a defined enum member other than Standalone and Linked.
                default:
                    throw new NotSupportedException("Unsupported package type.");
            }

            return new MvisxPackage(package);
        }

        /// <summary>
        /// Performs no package-type check, so PackageType may be null for a package opened here.
        /// </summary>
        public static MvisxPackage Open(Stream stream, FileAccess packageAccess)
        {
            return new MvisxPackage(Package.Open(stream, FileMode.Open, packageAccess));
        }

        /// <summary>
        /// Builds the main part at a fixed URI; the relationship check ensures this runs once per
        /// package.
        /// </summary>
        public MvisxMainPart AddMainPart()
        {
            if (this.package.RelationshipExists("main"))
                throw new InvalidOperationException("Main part already exists in the document.");

            Uri uri = new Uri("/mvisx/snapshot.xml", UriKind.Relative);
            // The part is created before the relationship that points at it, and the wrapper last,
            // so the wrapper enters the Parts cache under "main".
            PackagePart packagePart = this.package.CreatePart(uri, "application/x.mvisx.snapshot+xml", this.DefaultCompression);
            this.package.CreateRelationship(uri, TargetMode.Internal, "http://schemas.caldatro.com/mvisx/2014/relationships/mvisxDocument", "main");
            return this.AddPartCore<MvisxMainPart>(this, packagePart, "main");
        }

        /// <summary>
        /// Stores the thumbnail as uncompressed TIFF under the standard package thumbnail
        /// relationship type.
        /// </summary>
        public MvisxThumbnailPart AddThumbnailPart()
        {
            if (this.package.RelationshipExists("thumbnail"))
                throw new InvalidOperationException("Thumbnail part already exists in the document.");

            Uri uri = new Uri("/mvisx/thumbnail.tif", UriKind.Relative);
            PackagePart packagePart = this.package.CreatePart(uri, "image/tiff", CompressionOption.NotCompressed);
            this.package.CreateRelationship(uri, TargetMode.Internal, "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail", "thumbnail");
            return this.AddPartCore<MvisxThumbnailPart>(this, packagePart, "thumbnail");
        }

        public MvisxExtendedPropertiesPart AddExtendedPropertiesPart()
        {
            if (this.package.RelationshipExists("extendedProperties"))
                throw new InvalidOperationException("Extended properties part already exists in the document.");

            Uri uri = new Uri("/mvisx/extended-properties.xml", UriKind.Relative);
            PackagePart packagePart = this.package.CreatePart(uri, "application/x.mvisx.extended-properties+xml", this.DefaultCompression);
            this.package.CreateRelationship(uri, TargetMode.Internal, "http://schemas.caldatro.com/mvisx/2014/relationships/extended-properties", "extendedProperties");
            return this.AddPartCore<MvisxExtendedPropertiesPart>(this, packagePart, "extendedProperties");
        }

        /// <summary>
        /// Only for parts reached through a package-level relationship (main, thumbnail or extended
        /// properties), since the part's Id is deleted as a relationship of the package itself.
        /// </summary>
        public void Remove(MvisxPart mvisxPart)
        {
            // The wrapper leaves the cache first, so a later lookup cannot return a wrapper whose
            // part is deleted.
            this.Parts.Remove(mvisxPart.Id);
            PackagePart packagePart = mvisxPart.Part;
            this.package.DeleteRelationship(mvisxPart.Id);
            this.package.DeletePart(packagePart.Uri);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path does work; the package is closed even when AutoSave is
        /// false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing == false)
                return;

            if (this.isSaved == false)
            {
                if (this.AutoSave)
                {
                    // Saves only wrappers in the cache, each of which saves its own cached
                    // children first.
                    foreach (MvisxPart part in this.Parts.Values)
                        part.Save();
                }
                this.package.Close();
                this.isSaved = true;
            }
        }

        /// <summary>
        /// Returns only relationships of the given type that point outside the package. Each one is
        /// wrapped through the shared table, so repeated calls give back the same wrapper object
        /// for the same relationship.
        /// </summary>
        public IEnumerable<MvisxExternalRelationship> GetExternalRelationships(string relationshipType)
        {
            return this.Package.GetRelationshipsByType(relationshipType)
                .Where(relationship => relationship.TargetMode == TargetMode.External)
                .Select(relationship => MvisxPartContainer.ExternalRelationships.GetValue(relationship, rel => new MvisxExternalRelationship(this, rel)));
        }

        /// <summary>
        /// Creates the package-level relationship and registers its wrapper in the shared table, so
        /// GetExternalRelationships later returns this same object.
        /// </summary>
        protected MvisxExternalRelationship AddExternalRelationship(Uri uri, string relationshipType, string id)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            if (relationshipType == null) throw new ArgumentNullException("relationshipType");
            if (id == null) throw new ArgumentNullException("id");

            PackageRelationship relationship = this.Package.CreateRelationship(uri, TargetMode.External, relationshipType, id);
            MvisxExternalRelationship mvisxRelationship = new MvisxExternalRelationship(this, relationship);
            MvisxPartContainer.ExternalRelationships.Add(relationship, mvisxRelationship);

            return mvisxRelationship;
        }
    }
}
