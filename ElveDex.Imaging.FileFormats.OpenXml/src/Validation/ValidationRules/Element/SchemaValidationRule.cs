/*
 * Checks an element's XML against one schema element from a compiled schema set and turns each
 * schema message into a ValidationErrorInfo. Every error shares the rule's errorId, and an
 * optional predicate decides which elements the rule applies to.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Element
{
    internal class SchemaValidationRule : IValidationRule<MvisxRootElement>
    {
        private readonly string errorId;
        private readonly XmlSchemaElement schemaElement;
        private readonly XmlSchemaSet schemaSet;
        private readonly Func<MvisxRootElement, bool> isApplicable;

        public SchemaValidationRule(string errorId, XmlSchemaElement schemaElement, XmlSchemaSet schemaSet, Func<MvisxRootElement, bool> isApplicable = null)
        {
            this.errorId = errorId;
            this.schemaElement = schemaElement;
            this.schemaSet = schemaSet;
            // A null predicate makes the rule apply to every element.
            this.isApplicable = isApplicable ?? (_ => true);
        }

        /// <summary>
        /// This is an iterator, so the schema validation runs only when the result is first
        /// enumerated, and it runs again on each new enumeration.
        /// </summary>
        public IEnumerable<ValidationErrorInfo> Validate(MvisxRootElement element, ValidationContext context)
        {
            var errors = new List<ValidationErrorInfo>();
            // Because a handler is passed in, schema problems are reported through OnSchemaError
            // rather than thrown, and validation continues past each problem.
            element.XElement.Validate(schemaElement, schemaSet,
                (sender, args) => OnSchemaError(errors, args, context));

            foreach (var error in errors)
            {
                yield return error;
            }
        }

        public bool IsApplicable(MvisxRootElement element)
        {
            return isApplicable(element);
        }

        void OnSchemaError(IList<ValidationErrorInfo> errors, ValidationEventArgs args, ValidationContext context)
        {
            // The resource text is formatted with {0} as the schema element's namespace and {1} as
            // the validator's message.
            var description = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture),
                                            schemaElement.QualifiedName.Namespace, args.Message);
            // Any severity other than Warning is reported as an Error.
            var severity = args.Severity == XmlSeverityType.Warning
                           ? ValidationErrorSeverity.Warning
                           : ValidationErrorSeverity.Error;

            var error = new ValidationErrorInfo
            {
                ErrorType = ValidationErrorType.Schema,
                Desciption = description,
                Id = errorId,
                Severity = severity
            };

            errors.Add(error);
        }
    }
}
