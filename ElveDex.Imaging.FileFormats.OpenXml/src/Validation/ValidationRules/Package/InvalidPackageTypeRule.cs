/*
 * Reports one package error when the package's type could not be determined, meaning PackageType
 * has no value. Otherwise it reports nothing. The rule applies to every package.
 */
using System;
using System.Collections.Generic;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package
{
    internal class InvalidPackageTypeRule : IValidationRule<MvisxPackage>
    {
        private string errorId;

        internal InvalidPackageTypeRule(string errorId)
        {
            if (errorId == null)
            {
                throw new ArgumentNullException("errorId");
            }

            this.errorId = errorId;
        }

        /// <summary>
        /// The error description is the resource text used as is, with no format arguments.
        /// </summary>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, ValidationContext context)
        {
            if (!package.PackageType.HasValue)
            {
                yield return new ValidationErrorInfo
                {
                    Id = errorId,
                    Desciption = ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture),
                    ErrorType = ValidationErrorType.Package
                };
            }
        }

        public bool IsApplicable(MvisxPackage objectToValidate)
        {
            return true;
        }
    }
}
