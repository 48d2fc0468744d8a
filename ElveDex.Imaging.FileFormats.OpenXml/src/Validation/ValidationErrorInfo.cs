using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    /// <summary>
    /// Contains information about document validation errors.
    /// </summary>
    public class ValidationErrorInfo
    {
        /// <summary>
        /// Gets the description of the validation error.
        /// </summary>
        public string Desciption { get; internal set; }

        /// <summary>
        /// Gets the validation error type.
        /// </summary>
        public ValidationErrorType ErrorType { get; internal set; }

        /// <summary>
        /// Gets the ID of the invalid object.
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// Gets the invalid node.
        /// </summary>
        public MvisxElement Node { get; internal set; }

        /// <summary>
        /// Gets the part containing the invalid object.
        /// </summary>
        public MvisxPart Part { get; internal set; }

        /// <summary>
        /// Gets the related node.
        /// </summary>
        public MvisxElement RelatedNode { get; internal set; }

        /// <summary>
        /// Gets the related part.
        /// </summary> 
        public MvisxPart RelatedPart { get; internal set; }

        /// <summary>
        /// Gets the validation error severity.
        /// </summary>        
        public ValidationErrorSeverity Severity { get; internal set; }
    }
}
