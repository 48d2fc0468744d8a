using System;
using System.Collections.Generic;
using System.Linq;

using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
    /// <summary>
    /// Returns errors if one of the internal relationships of a part points to a non-existing resource.
    /// </summary>
    internal class MissingPartRelationshipTargetRule : IValidationRule<MvisxPart>
    {
        private readonly string errorId;

        private readonly Func<MvisxPart, bool> isApplicable;

        /// <summary>
        /// Initializes a new instance of the <see cref="MissingPartRelationshipTargetRule"/> class.
        /// </summary>
        public MissingPartRelationshipTargetRule(string errorId, Func<MvisxPart, bool> isApplicable = null)
        {
            this.errorId = errorId;
            isApplicable = isApplicable ?? (x => true);
            this.isApplicable = isApplicable;
        }

        /// <summary>
        /// Returns a collection of validation errors the validation has found.
        /// </summary>
        /// <param name="part">The part to validate.</param>
        /// <param name="context">Arbitrary information which may be relevant for the validation.</param>
        /// <returns>The errors found during the validation, or, if no errors were found, an empty collection.</returns>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
        {
            // External targets are skipped because they cannot be resolved inside the package;
            // only internal targets are looked up.
            return from relationship in part.Part.GetRelationships()
                   where relationship.TargetMode == System.IO.Packaging.TargetMode.Internal && !part.Package.Package.PartExists(System.IO.Packaging.PackUriHelper.ResolvePartUri(part.Part.Uri, relationship.TargetUri))
                   select new ValidationErrorInfo
                              {
                                  // The message names the relationship Id, not the target URI, so
                                  // the resource string must use a single placeholder.
                                  Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(this.errorId, context.Culture), relationship.Id),
                                  ErrorType = ValidationErrorType.Package,
                                  Id = this.errorId,
                                  Part = part,
                              };
        }

        /// <summary>
        /// Determines whether this validation rule is applicable for a specified part.
        /// </summary>
        /// <param name="part">The part to validate.</param>
        /// <returns>True if this validation rule is applicable, otherwise false.</returns>
        public bool IsApplicable(MvisxPart part)
        {
            // Reading Package throws InvalidOperationException when the part is no longer usable,
            // for example after removal from its package; such parts are skipped.
            try
            {
                // The value is unused; the read only serves as a probe for the exception.
                var package = part.Part.Package;
            }
            catch (InvalidOperationException)
            {
                return false;
            }

            // The caller's filter runs only for parts that passed the probe.
            return this.isApplicable(part);
        }
    }
}
