using System;
using System.Collections.Generic;
using System.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
using ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules;
using System.Globalization;
using ElveDex.Imaging.FileFormats.OpenXml.ExtendedProperties;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    /// <summary>
    /// Runs the package, part and element rule sets for a format version and returns the errors
    /// found.
    /// </summary>
    public class MvisxValidator
    {
        private int maxNumberOfErrors = 1000;

        /// <summary>
        /// Gets or sets the maximum number of returned validation errors (0 means no limit).
        /// </summary>
        public int MaxNumberOfErrors
        {
            get { return maxNumberOfErrors; }

            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException("value");
                maxNumberOfErrors = value;
            }
        }

        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Validates a package.
        /// </summary>
        /// <param name="package">The package to validate</param>
        /// <returns>A sequence of 0 or more validation errors</returns>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPackage package, FormatVersion formatVersion = FormatVersion.Version_1_0)
        {
            // The result is lazy: rules run only while the caller enumerates, and a fresh context
            // is made for each call.
            ValidationContext context = new ValidationContext(Culture);
            IEnumerable<ValidationErrorInfo> result = ValidatePackage(package, context, formatVersion);

            // Take stops enumeration, so rules past the limit are never run; 0 leaves the sequence
            // unbounded.
            if (MaxNumberOfErrors > 0)
            {
                result = result.Take(MaxNumberOfErrors);
            }

            return result;
        }

        /// <summary>
        /// Validates a document element.
        /// </summary>
        /// <param name="element">element to validate (typically a root element in the MVISX package)</param>
        /// <returns>A sequence of 0 or more validation errors</returns>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxRootElement element, FormatVersion formatVersion = FormatVersion.Version_1_0)
        {
            ValidationContext context = new ValidationContext(Culture);
            IEnumerable<ValidationErrorInfo> result = ValidateElement(element, context, formatVersion);

            if (MaxNumberOfErrors > 0)
            {
                result = result.Take(MaxNumberOfErrors);
            }

            return result;
        }

        /// <summary>
        /// Validates a part.
        /// </summary>
        /// <param name="part">part to validate</param>
        /// <returns>A sequence of 0 or more validation errors</returns>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, FormatVersion formatVersion = FormatVersion.Version_1_0)
        {
            ValidationContext context = new ValidationContext(Culture);
            IEnumerable<ValidationErrorInfo> result = ValidatePart(part, context, formatVersion);

            if (MaxNumberOfErrors > 0)
            {
                result = result.Take(MaxNumberOfErrors);
            }

            return result;
        }

        private static IEnumerable<ValidationErrorInfo> ValidatePackage(MvisxPackage package, ValidationContext context, FormatVersion formatVersion)
        {
            // Package rules come first, then every top-level part and its subparts in turn.
            return ValidationRuleProvider.GetPackageRules(formatVersion).SelectMany(rule => SafeValidate(rule, package, context)).Concat(
                package.Parts.Values.SelectMany(part => ValidatePart(part, context, formatVersion)));
        }

        private static IEnumerable<ValidationErrorInfo> ValidatePart(MvisxPart part, ValidationContext context, FormatVersion formatVersion)
        {
            IEnumerable<ValidationErrorInfo> result =
                ValidationRuleProvider.GetPartRules(formatVersion).SelectMany(rule => SafeValidate(rule, part, context)).Concat(part.Parts.Values.SelectMany(subPart => ValidatePart(subPart, context, formatVersion)));

            var type = part.GetType().BaseType;
            // Only parts that hold an XML document get element rules; other part types are checked
            // only by part rules.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MvisxElementPart<>))
            {
                dynamic temp = part; // use dynamic because generics variance rules do not allow expressing the below as a cast to an interface type
                // The Document property is reached by runtime binding, so a mismatch with
                // MvisxRootElement fails at run time rather than at compile time.
                result = result.Concat(ValidateElement((MvisxRootElement)temp.Document, context, formatVersion));
            }

            return result;
        }

        private static IEnumerable<ValidationErrorInfo> ValidateElement(MvisxRootElement element, ValidationContext context, FormatVersion formatVersion)
        {
            return ValidationRuleProvider.GetElementRules(formatVersion).SelectMany(rule => SafeValidate(rule, element, context));
        }

        // Safe in this context means that validation rules cannot corrupt the state of the opened document in case an exception is thrown.
        private static IEnumerable<ValidationErrorInfo> SafeValidate<T>(IValidationRule<T> rule, T objectToValidate, ValidationContext context)
        {
            IEnumerable<ValidationErrorInfo> results = Enumerable.Empty<ValidationErrorInfo>();
            // Exceptions from IsApplicable or from the start of Validate become one semantic
            // error, so one rule failing does not stop the run.
            try
            {
                if (rule.IsApplicable(objectToValidate))
                {
                    // If rule.Validate returns a lazy sequence, errors thrown while it is
                    // enumerated are not caught here.
                    results = rule.Validate(objectToValidate, context);
                }
            }
            catch (Exception e)
            {
                results = new ValidationErrorInfo[]
                {
                    new ValidationErrorInfo
                    {
                        Desciption = String.Format(ErrorDescriptions.Semantic_FailedRuleValidation, rule, e.Message),
                        ErrorType = ValidationErrorType.Semantic,
                        Id = "Semantic_FailedRuleValidation",
                        Node = objectToValidate as MvisxElement,
                        Part = objectToValidate as MvisxPart,
                    }
                };
            }

            return results;
        }
    }
}
