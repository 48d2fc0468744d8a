/*
 * Rule contract: IsApplicable decides whether the rule covers an object, and Validate yields its
 * errors. Because T is contravariant, a rule written for a base type also serves derived types.
 */
using System.Collections.Generic;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules
{
    interface IValidationRule<in T>
    {
        IEnumerable<ValidationErrorInfo> Validate(T objectToValidate, ValidationContext context);
        bool IsApplicable(T objectToValidate);
    }
}
