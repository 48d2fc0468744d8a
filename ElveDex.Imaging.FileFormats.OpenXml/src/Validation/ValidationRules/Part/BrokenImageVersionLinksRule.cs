/*
 * Checks that every reference an image version part makes resolves to an existing part in the
 * package's main part. Validate walks the document's bitmap layers, then the optional vector layer
 * and the optional calibration. It compares each FileRef with the Id values of the matching part
 * list. Each unmatched FileRef becomes a Semantic error. IsApplicable filters out other part types
 * and missing structure before Validate runs. Validate is a lazy iterator, so nothing is checked
 * until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
    internal class BrokenImageVersionLinksRule : IValidationRule<MvisxPart>
    {
        /// <summary>
        /// Serves both as the resource key for the localized message and as the Id of every error
        /// this rule produces.
        /// </summary>
        private readonly string errorId;

        private readonly Func<MvisxPart, bool> isApplicable;

        public BrokenImageVersionLinksRule(string errorId, Func<MvisxPart, bool> predicate = null)
        {
            this.errorId = errorId;
            // A null predicate becomes always-true, so only the structural checks in IsApplicable
            // decide applicability.
            this.isApplicable = predicate ?? (x => true);
        }

        /// <summary>
        /// Assumes IsApplicable returned true for this part: the cast throws InvalidCastException
        /// for other part types, and a null Layers or BitmapLayers would throw when dereferenced.
        /// </summary>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
        {
            var imageVersionPart = (MvisxImageVersionPart)part;
            var document = imageVersionPart.Document;
            var mainPart = part.Package.MainPart;

            foreach (BitmapLayerElement bl in document.Layers.BitmapLayers.Layers())
            {
                var fileRef = bl.FileRef;

                // All is true on an empty sequence, so with no bitmap layer parts every bitmap
                // FileRef is reported; e.g. FileRefs "a" and "b" against parts {"a"} yield one
                // error, for "b".
                if (mainPart.GetBitmapLayerParts().All(x => x.Id != fileRef))
                    yield return this.CreateValidationErrorInfo(part, context, fileRef, bl);
            }            

            // The vector layer and the calibration are optional, so a missing element is not an
            // error, only an unmatched FileRef.
            if (document.Layers.VectorLayer != null)
            {
                if (mainPart.GetVectorLayerParts().All(x => x.Id != document.Layers.VectorLayer.FileRef))
                {
                    var vectorLayer = document.Layers.VectorLayer;
                    yield return this.CreateValidationErrorInfo(part, context, vectorLayer.FileRef, vectorLayer);
                }
            }

            if (document.Calibration != null)
            {
                if (mainPart.GetCalibrationParts().All(x => x.Id != document.Calibration.FileRef))
                {
                    var calibration = document.Calibration;
                    yield return this.CreateValidationErrorInfo(part, context, calibration.FileRef, calibration);
                }
            }
        }

        public bool IsApplicable(MvisxPart part)
        {
            try
            {
                var imageVersionPart = part as MvisxImageVersionPart;
                if (imageVersionPart == null)
                    return false;

                var imageVersion = imageVersionPart.Document;
                if (imageVersion == null)
                    return false;

                if (imageVersion.Layers == null)
                    return false;

                if (imageVersion.Layers.BitmapLayers == null)
                    return false;

                if (part.Package.MainPart == null)
                    return false;

                // The caller's predicate runs last, so it can rely on the document, its layers and
                // the main part being present.
                return isApplicable(part);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException while reading the document or main part counts as
                // not applicable rather than escaping to the caller.
                return false;
            }
        }

        private static bool PartExists(MvisxMainPart mainPart, string fileRef)
        {
            return mainPart.GetBitmapLayerParts().Any(x => x.Id == fileRef);
        }

        /// <summary>
        /// The message's {0} is the unresolved FileRef, and Node points at the element holding that
        /// reference.
        /// </summary>
        private ValidationErrorInfo CreateValidationErrorInfo(MvisxPart part, ValidationContext context, string fileRef, MvisxElement element)
        {
            return new ValidationErrorInfo
                {
                    Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(this.errorId, context.Culture), fileRef), 
                    Id = this.errorId, 
                    Part = part, 
                    Node = element,
                    ErrorType = ValidationErrorType.Semantic,
                };
        }
    }
}
