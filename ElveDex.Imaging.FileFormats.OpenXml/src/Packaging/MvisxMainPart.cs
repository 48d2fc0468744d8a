/*
 * Root document part of the package, typed by SnapshotElement, which owns and indexes its child
 * parts: image versions, bitmap and vector layers, calibrations and external bitmap links. Each
 * kind is an internal relationship of a fixed type from this part, and its wrapper is reached
 * through the relationship id. Adding therefore goes through the base AddPart, and lookups go
 * through GetPart. Version ids are derived from the version number, while layers and calibrations
 * get a GUID-based id that also names the part URI. A second relationship type marks which version
 * is current.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.Snapshot;

namespace ElveDex.Imaging.FileFormats.OpenXml.Packaging
{
    public class MvisxMainPart : MvisxElementPart<SnapshotElement>
    {
        internal MvisxMainPart(MvisxPackage package, PackagePart part, string id)
            : base(package, part, id)
        {
            if (part == null) throw new ArgumentNullException("part");
        }

        /// <summary>
        /// Creates the part for a given version number; the same number always maps to the same id
        /// and URI, so adding a version twice fails in AddPart.
        /// </summary>
        public MvisxImageVersionPart AddNewVersionPart(int version)
        {
            if (version < 0) throw new ArgumentOutOfRangeException("version");

            // For version 3 this gives "version_0000000003", and the part URI becomes
            // "/mvisx/versions/version_0000000003.xml".
            string versionId = this.GetVersionPartId(version);
            string partUri = string.Format("/mvisx/versions/{0}.xml", versionId);

            return base.AddPart<MvisxImageVersionPart>(new Uri(partUri, UriKind.Relative), "application/x.mvisx.image-version+xml",
                "http://schemas.caldatro.com/mvisx/2014/relationships/image/version", versionId);
        }

        /// <summary>
        /// Looks up an existing version by number through the derived relationship id; returns null
        /// when no relationship with that id exists.
        /// </summary>
        public MvisxImageVersionPart GetVersionPart(int version)
        {
            if (version < 0) throw new ArgumentOutOfRangeException("version");

            string versionPartId = this.GetVersionPartId(version);
            return base.GetPart<MvisxImageVersionPart>(versionPartId);
        }

        /// <summary>
        /// Counts version relationships without creating any wrappers.
        /// </summary>
        public int GetVersionCount()
        {
            return this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version").Count();
        }

        public MvisxImageVersionPart GetCurrentVersion()
        {
            // Pairs each version relationship with the current-version relationship that targets
            // the same part URI. It then returns that version's wrapper, or null when none is
            // marked current; SingleOrDefault throws if more than one version matches.
            return (from version in this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version")
                join currentVersion in this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version/current")
                    on version.TargetUri equals currentVersion.TargetUri
                select this.GetPart<MvisxImageVersionPart>(version.Id)).SingleOrDefault();
        }

        /// <summary>
        /// Keeps at most one current-version relationship by removing every existing one before
        /// adding the new one.
        /// </summary>
        public void SetCurrentVersion(MvisxImageVersionPart version)
        {
            // ToList copies the relationships first, so deleting them does not change the
            // collection being enumerated.
            foreach (PackageRelationship relationship in
                this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/version/current").ToList())
            {
                this.Part.DeleteRelationship(relationship.Id);
            }

            // The current marker always uses the fixed id "current_image_version", so the old
            // marker has to be gone before this call.
            this.Part.CreateRelationship(version.Part.Uri, TargetMode.Internal, "http://schemas.caldatro.com/mvisx/2014/relationships/image/version/current", "current_image_version");
        }

        /// <summary>
        /// Records a link from this part to a bitmap outside the package; the GUID keeps each id
        /// distinct, so the same URI can be added more than once.
        /// </summary>
        public MvisxExternalRelationship AddExternalBitmapRelationship(Uri uri)
        {
            string relationshipId = "external_bitmap_" + Guid.NewGuid().ToString("D");
            return this.AddExternalRelationship(uri, "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/external-bitmap", relationshipId);
        }

        public IEnumerable<MvisxExternalRelationship> GetExternalBitmapRelationships()
        {
            return this.GetExternalRelationships("http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/external-bitmap");
        }

        /// <summary>
        /// Adds an empty bitmap layer; its content is written later, for example with SetImage.
        /// </summary>
        public MvisxBitmapLayerPart AddNewBitmapLayerPart()
        {
            // The "D" format gives the hyphenated GUID, so the id looks like "bitmap_" followed by
            // 36 characters, and it is reused in the part's file name.
            string relationshipId = "bitmap_" + Guid.NewGuid().ToString("D");
            string partUri = string.Format("/mvisx/layers/bitmapLayers/{0}.tif", relationshipId);

            // TIFF data is stored without package compression, unlike the XML parts, which fall
            // back to the package's DefaultCompression.
            return this.AddPart<MvisxBitmapLayerPart>(
                new Uri(partUri, UriKind.Relative), "image/tiff", "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/bitmap",
                relationshipId, CompressionOption.NotCompressed);
        }

        /// <summary>
        /// Lazy sequence: each enumeration reads the relationships again and wraps every target
        /// through GetPart, which caches the wrappers by relationship id.
        /// </summary>
        public IEnumerable<MvisxBitmapLayerPart> GetBitmapLayerParts()
        {
            return this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/bitmap")
                .Select(x => this.GetPart<MvisxBitmapLayerPart>(x.Id));
        }

        /// <summary>
        /// Enumerates the layers and so creates and caches a wrapper for each one, unlike
        /// GetVersionCount.
        /// </summary>
        public int GetBitmapLayerPartCount()
        {
            return this.GetBitmapLayerParts().Count();
        }

        /// <summary>
        /// Same scheme as bitmap layers, but the vector layer is XML, uses the default compression
        /// and has its id prefixed with "vector_".
        /// </summary>
        public MvisxVectorLayerPart AddNewVectorLayerPart()
        {
            string relationshipId = "vector_" + Guid.NewGuid().ToString("D");
            string partUri = string.Format("/mvisx/layers/vectorLayers/{0}.xml", relationshipId);

            return this.AddPart<MvisxVectorLayerPart>(new Uri(partUri, UriKind.Relative),
                "application/x.mvisx.vector-layer+xml", "http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/vector", relationshipId);
        }

        public IEnumerable<MvisxVectorLayerPart> GetVectorLayerParts()
        {
            return this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/image/layers/vector")
                .Select(x => this.GetPart<MvisxVectorLayerPart>(x.Id));
        }

        public int GetVectorLayerPartCount()
        {
            return this.GetVectorLayerParts().Count();
        }

        /// <summary>
        /// Calibrations use the "calibration_" prefix and their own relationship type, so they are
        /// listed apart from layers.
        /// </summary>
        public MvisxCalibrationPart AddNewCalibrationPart()
        {
            string relationshipId = "calibration_" + Guid.NewGuid().ToString("D");
            string partUri = string.Format("/mvisx/calibrations/{0}.xml", relationshipId);

            return this.AddPart<MvisxCalibrationPart>(new Uri(partUri, UriKind.Relative),
                "application/x.mvisx.calibration+xml", "http://schemas.caldatro.com/mvisx/2014/relationships/calibration", relationshipId);
        }

        public IEnumerable<MvisxCalibrationPart> GetCalibrationParts()
        {
            return this.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/calibration")
                .Select(x => this.GetPart<MvisxCalibrationPart>(x.Id));
        }

        public int GetCalibrationPartCount()
        {
            return this.GetCalibrationParts().Count();
        }

        #region Private Helpers

        /// <summary>
        /// Pads to ten digits, which holds any non-negative int (at most 2147483647), so the ids
        /// sort in numeric order when compared as text.
        /// </summary>
        private string GetVersionPartId(int version)
        {
            return string.Format("version_{0:0000000000}", version);
        }

        #endregion Private Helpers
    }
}
