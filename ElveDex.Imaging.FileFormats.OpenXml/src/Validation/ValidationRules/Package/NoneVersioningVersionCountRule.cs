/*
 * For packages whose extended properties declare FileVersioning.None, requires the main part to
 * hold exactly one image version, and otherwise reports a single semantic error. For example, a
 * count of 0 or 2 yields one error, and a count of 1 yields none.
 */
using System;
using System.Collections.Generic;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package
{
    internal class NoneVersioningVersionCountRule : IValidationRule<MvisxPackage>
    {
        private readonly string errorId;

        internal NoneVersioningVersionCountRule(string errorId)
        {
            if (errorId == null)
            {
                throw new ArgumentNullException("errorId");
            }

            this.errorId = errorId;
        }

        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, ValidationContext context)
        {
            // Validate does no null checks of its own and relies on the conditions in IsApplicable
            // having held.
            if (package.MainPart.GetVersionCount() != 1)
            {
                yield return new ValidationErrorInfo
                {
                    Desciption = ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture),
                    ErrorType = ValidationErrorType.Semantic,
                    Id = errorId
                };
            }
        }

        /// <summary>
        /// True only when the extended-properties document and its FileVersioning are present with
        /// the value None, and when the main part and its document are present too.
        /// </summary>
        public bool IsApplicable(MvisxPackage package)
        {
            return package.ExtendedPropertiesPart != null &&
                package.ExtendedPropertiesPart.Document != null &&
                package.ExtendedPropertiesPart.Document.FileVersioning != null &&
                package.ExtendedPropertiesPart.Document.FileVersioning.Versioning == FileVersioning.None &&
                package.MainPart != null &&
                package.MainPart.Document != null;
        }
    }
}
