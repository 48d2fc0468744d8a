/*
 * Accepts one or two digits only, e.g. "6" or "12", not "1.5" or "100".
 */
namespace ElveDex.Common.ValidationRules
{
    public class StrokeWidthValidationRule : RegexValidationRule
    {
        public StrokeWidthValidationRule()
			: base()
        {
            Pattern = "^\\d{1,2}$";
            MessagePattern = "Invalid stroke width format.";
        }
    }
}
