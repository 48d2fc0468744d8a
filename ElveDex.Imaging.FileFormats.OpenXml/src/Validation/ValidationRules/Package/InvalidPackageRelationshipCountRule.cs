using System;
using System.Collections.Generic;
using System.Linq;

using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Package
{
    /// <summary>
    /// Returns an error if the number of relationships with a given type is not between a minimum and a maximum count.
    /// </summary>
    internal class InvalidPackageRelationshipCountRule : IValidationRule<MvisxPackage>
    {
        private readonly string relashionshipType;

        private readonly string errorId;

        private readonly int minCount;

        private readonly int maxCount;

        private readonly Func<MvisxPackage, bool> isApplicable;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidPackageRelationshipCountRule"/> class.
        /// </summary>
        /// <param name="relashionshipType">The type of the relationships to count.</param>
        public InvalidPackageRelationshipCountRule(
            string relashionshipType,
            string errorId,
            int minimumCount = 0,
            int maximumCount = int.MaxValue,
            Func<MvisxPackage, bool> isApplicable = null)
        {
            this.relashionshipType = relashionshipType;
            this.errorId = errorId;
            this.minCount = minimumCount;
            this.maxCount = maximumCount;
            isApplicable = isApplicable ?? (x => true);
            this.isApplicable = isApplicable;
        }

        /// <summary>
        /// Returns a collection of validation errors the validation has found.
        /// </summary>
        /// <param name="package">The package to validate.</param>
        /// <param name="context">Arbitrary information which may be relevant for the validation.</param>
        /// <returns>The errors found during the validation, or, if no errors were found, an empty collection.</returns>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, ValidationContext context)
        {
            // Validate repeats the applicability check itself, so an unfiltered call yields
            // nothing for excluded packages.
            if (!this.IsApplicable(package))
                yield break;

            // Only package-level relationships are counted, not those of individual parts.
            var count = package.Package.GetRelationshipsByType(this.relashionshipType).Count();

            // Both bounds are inclusive: with minCount 1 and maxCount 1, counts 0 and 2 fail and 1
            // passes. The defaults 0 and int.MaxValue never fail.
            if (count < this.minCount || count > this.maxCount)
                yield return new ValidationErrorInfo
                                 {
                                     Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(this.errorId, context.Culture), count, this.relashionshipType, this.minCount, this.maxCount), 
                                     ErrorType = ValidationErrorType.Package, 
                                     Id = this.errorId
                                 };
        }

        /// <summary>
        /// Determines whether this validation rule is applicable for a specified package.
        /// </summary>
        /// <param name="package">The package to validate.</param>
        /// <returns>True if this validation rule is applicable, otherwise false.</returns>
        public bool IsApplicable(MvisxPackage package)
        {
            return this.isApplicable(package);
        }
    }
}
