/*
 * Finds package-level relationships that point inside the package at a part that does not exist,
 * and yields one package error per relationship, formatted with the relationship's id.
 * Relationships with an external target, and relationships owned by parts, are not checked.
 */
using System.Collections.Generic;
using System.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package
{
    internal class MissingPackageRelationshipTargetRule : IValidationRule<MvisxPackage>
    {
        private readonly string errorId;

        public MissingPackageRelationshipTargetRule(string errorId)
        {
            this.errorId = errorId;
        }

        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, ValidationContext context)
        {
            // The LINQ query is deferred, so the relationships are read only when the result is
            // enumerated.
            return package.Package.GetRelationships().Where(
                relationship => relationship.TargetMode == System.IO.Packaging.TargetMode.Internal &&
                    !package.Package.PartExists(System.IO.Packaging.PackUriHelper.ResolvePartUri(
                        new System.Uri("/", System.UriKind.Relative), relationship.TargetUri))).Select(relationship => new ValidationErrorInfo
                    {
                        Desciption =
                            string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture),
                                          relationship.Id),
                        ErrorType = ValidationErrorType.Package,
                        Id = errorId
                    });
        }

        public bool IsApplicable(MvisxPackage objectToValidate)
        {
            return true;
        }
    }
}
