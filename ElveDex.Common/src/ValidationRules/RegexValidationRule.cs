/*
 * WPF validation rule that rejects null and empty input unless they are allowed, then tests the
 * text against Pattern and reports MessagePattern formatted with that pattern when it doesn't
 * match.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ElveDex.Common.ValidationRules
{
    public class RegexValidationRule : ValidationRule
    {
        public RegexValidationRule()
        {
            Pattern = ".*";
            MessagePattern = "Input doesn't match pattern: '{0}'";
        }

        public bool AllowNullValue { get; set; }
        public bool AllowEmptyValue { get; set; }

        public string MessagePattern { get; set; }

        public string Pattern { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null && !AllowNullValue)
            {
                return new ValidationResult(false, "Value can't be null");
            }

            // Reached only when nulls are allowed, so null passes without any pattern check.
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }

            var input = (value is string) ? (string)value : value.ToString();

            // An allowed empty string still goes through the pattern, so ^\d{1,3}$ still rejects
            // it.
            if (String.Equals(input, String.Empty) && !AllowEmptyValue)
            {
                return new ValidationResult(false, "Value can't be empty");
            }

            // IsMatch is unanchored, so a pattern needs ^ and $ to test the whole input.
            if (Regex.IsMatch(input, Pattern))
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, GetMessage());
        }

        protected virtual string GetMessage()
        {
            // {0} becomes Pattern, and messages without a placeholder come out unchanged.
            return string.Format(MessagePattern, Pattern);
        }
    }
}
