/*
 * Accepts one to three digits, e.g. "12" or "221", but rejects "12.5" and "1000".
 */
using System.Windows.Controls;

namespace ElveDex.Common.ValidationRules
{
    public class FontSizeValidationRule : RegexValidationRule
    {
        public FontSizeValidationRule()
			: base()
        {
            Pattern = "^\\d{1,3}$";
            MessagePattern = "Invalid font size format.";
        }
    }
}
