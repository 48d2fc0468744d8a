/*
 * Reports one package error when the package has no package-level relationship with the given id.
 * The check is on the relationship id, not on a part URI, and it does not look at whether the
 * target part exists. The error description is formatted with that id.
 */
using System;
using System.Collections.Generic;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package
{
    internal class MissingRequiredPackagePartRule : IValidationRule<MvisxPackage>
    {
        private readonly string partId;
        private readonly string errorId;

        internal MissingRequiredPackagePartRule(string partId, string errorId)
        {
            if (partId == null)
            {
                throw new ArgumentNullException("partId");
            }
            if (errorId == null)
            {
                throw new ArgumentNullException("errorId");
            }

            this.partId = partId;
            this.errorId = errorId;
        }

        /// <summary>
        /// An empty sequence means the relationship is present.
        /// </summary>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, ValidationContext context)
        {
            if (!package.Package.RelationshipExists(partId))
            {
                yield return new ValidationErrorInfo
                {
                    Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), partId),
                    ErrorType = ValidationErrorType.Package,
                    Id = errorId
                };
            }
        }

        public bool IsApplicable(MvisxPackage objectToValidate)
        {
            return true;
        }
    }
}
