/*
 * Validation error codes grouped in nested classes named after the ValidationErrorType categories.
 * Each code string starts with its category name and an underscore, so the code alone shows its
 * category.
 */
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation
{
    public static class ValidationErrors
    {
        /// <summary>
        /// Package structure faults: missing parts or relationship targets, wrong relationship
        /// counts and an invalid package type.
        /// </summary>
        public static class Package
        {
            public const string MissingRequiredPart = "Package_MissingRequiredPart";
            public const string MissingPackageRelationshipTarget = "Package_MissingPackageRelationshipTarget";
            public const string MissingPartRelationshipTarget = "Package_MissingPartRelationshipTarget";
            public const string InvalidPartRelationshipCount = "Package_InvalidPartRelationshipCount";
            public const string InvalidPackageRelationshipCount = "Package_InvalidPackageRelationshipCount";
            public const string InvalidPackageType = "Package_InvalidPackageType";
        }

        public static class Schema 
        {
            public const string SchemaViolation = "Schema_SchemaViolation";
        }

        public static class Semantic 
        {
            public const string BrokenImageVersionLink = "Semantic_BrokenImageVersionLink";
            public const string MissingPartToImageVersionRelationship = "Semantic_MissingPartToImageVersionRelationship";
            public const string MissingImageVersionToPartLink = "Semantic_MissingImageVersionToPartLink";
            public const string NoneVersioningInvalidVersionCount = "Semantic_NoneVersioningInvalidVersionCount";
            public const string InvalidImageVersionId = "Semantic_InvalidImageVersionId";
            public const string FailedRuleValidation = "Semantic_FailedRuleValidation";
        }
    }
}
