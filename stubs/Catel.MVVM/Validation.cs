// Stand-in for Catel's field validation (Catel.Data): a model collects the errors and warnings of
// its fields through ValidateFields.
namespace Catel.Data
{
    public enum ValidationResultType
    {
        Warning,
        Error
    }

    public interface IFieldValidationResult
    {
        string PropertyName { get; }

        ValidationResultType ValidationResultType { get; }

        string Message { get; }
    }

    public class FieldValidationResult : IFieldValidationResult
    {
        public FieldValidationResult(PropertyData property, ValidationResultType validationResultType, string messageFormat, params object[] args)
            : this(property.Name, validationResultType, messageFormat, args)
        {
        }

        public FieldValidationResult(string propertyName, ValidationResultType validationResultType, string messageFormat, params object[] args)
        {
            PropertyName = propertyName;
            ValidationResultType = validationResultType;
            Message = args == null || args.Length == 0 || messageFormat == null ? messageFormat : string.Format(messageFormat, args);
        }

        public string PropertyName { get; private set; }

        public ValidationResultType ValidationResultType { get; private set; }

        public string Message { get; private set; }

        public static FieldValidationResult CreateError(PropertyData property, string messageFormat, params object[] args)
        {
            return new FieldValidationResult(property, ValidationResultType.Error, messageFormat, args);
        }
    }
}
