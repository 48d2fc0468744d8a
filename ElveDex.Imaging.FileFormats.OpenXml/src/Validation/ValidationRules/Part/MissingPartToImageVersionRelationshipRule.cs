/*
 * Checks the back-links from referenced parts to an image version part. Each bitmap layer, vector
 * layer or calibration FileRef that resolves to an existing part is checked. That part must have
 * exactly one relationship of the matching version type whose TargetUri equals the image version
 * part's URI; zero or several give a Semantic error. FileRefs that resolve to no part are skipped
 * here. IsApplicable makes the same structural checks as BrokenImageVersionLinksRule but takes no
 * caller predicate. Validate is lazy, so checks run only as its result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
    internal class MissingPartToImageVersionRelationshipRule : IValidationRule<MvisxPart>
    {
        /// <summary>
        /// Used both as the resource key of the localized message and as the Id of each error.
        /// </summary>
        private readonly string errorId;

        public MissingPartToImageVersionRelationshipRule(string errorId)
        {
            this.errorId = errorId;
        }

        /// <summary>
        /// Relies on IsApplicable having returned true; otherwise the cast throws
        /// InvalidCastException, or a null Layers throws when dereferenced.
        /// </summary>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
        {
            MvisxImageVersionPart imageVersionPart = (MvisxImageVersionPart)part;
            ImageVersionElement document = imageVersionPart.Document;
            MvisxMainPart mainPart = part.Package.MainPart;              

            foreach (BitmapLayerElement bl in document.Layers.BitmapLayers.Layers())
            {
                var fileRef = bl.FileRef;
                var layer = mainPart.GetBitmapLayerParts().FirstOrDefault(x => x.Id == fileRef);
                // An unresolved FileRef is not reported by this rule; BrokenImageVersionLinksRule
                // reports that case.
                if (layer == null)
                    continue;
                // Exactly one is required. If the layer part has two version relationships
                // targeting this part, the count is 2 and an error follows; one targeting a
                // different image version part gives 0 and also an error. TargetUri is compared as
                // stored, with Uri.Equals, not resolved against the layer part's URI.
                if (layer.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/layer/version").Count(x => x.TargetUri.Equals(part.Part.Uri)) == 1)
                    continue;

                yield return this.CreateValidationErrorInfo(imageVersionPart, layer, context, bl);
            }

            var vectorLayer = document.Layers.VectorLayer;

            if (vectorLayer != null)
            {
                var vPart = mainPart.GetVectorLayerParts().FirstOrDefault(x => x.Id == vectorLayer.FileRef);

                // Same rule for the vector layer, checked only when its referenced part exists.
                if (vPart != null &&
                    vPart.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/layer/version").Count(x => x.TargetUri.Equals(part.Part.Uri)) != 1)
                    yield return this.CreateValidationErrorInfo(imageVersionPart, vPart, context, vectorLayer);
            }

            var calibration = document.Calibration;
            if (calibration != null)
            {
                var calp = mainPart.GetCalibrationParts().FirstOrDefault(x => x.Id == calibration.FileRef);

                // Calibration parts must link back through a calibration version relationship
                // type, not the layer one.
                if (calp != null && 
                    calp.Part.GetRelationshipsByType("http://schemas.caldatro.com/mvisx/2014/relationships/calibration/version").Count(x => x.TargetUri.Equals(part.Part.Uri)) != 1)
                    yield return this.CreateValidationErrorInfo(imageVersionPart, calp, context, calibration);
            }
        }

        public bool IsApplicable(MvisxPart part)
        {
            try
            {
                var imageVersionPart = part as MvisxImageVersionPart;
                if (imageVersionPart == null)
                    return false;

                var document = imageVersionPart.Document;

                if (document == null)
                    return false;

                if (document.Layers == null)
                    return false;

                if (document.Layers.BitmapLayers == null)
                    return false;

                // Unlike the other part rules, there is no caller-supplied predicate, so passing
                // these checks alone makes the rule applicable.
                if (part.Package.MainPart == null)
                    return false;
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException raised while reading the document or main part
                // means not applicable.
                return false;
            }

            return true;
        }

        /// <summary>
        /// The message's {0} is the referenced part's Id and {1} the image version part's Id. Part
        /// is the referenced part, which lacks the back-link, and RelatedPart is the image version
        /// part.
        /// </summary>
        private ValidationErrorInfo CreateValidationErrorInfo(MvisxPart imageVersionPart, MvisxPart part, ValidationContext context, MvisxElement element)
        {
            return new ValidationErrorInfo
                {
                    Desciption = string.Format(
                        ErrorDescriptions.ResourceManager.GetString(this.errorId, context.Culture), 
                        part.Id, 
                        imageVersionPart.Id), 
                    Id = this.errorId, 
                    Part = part, 
                    RelatedPart = imageVersionPart,
                    Node = element,
                    ErrorType = ValidationErrorType.Semantic
                };
        }
    }
}
