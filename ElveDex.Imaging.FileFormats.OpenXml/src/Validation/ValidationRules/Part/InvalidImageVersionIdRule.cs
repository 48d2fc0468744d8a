/*
 * Flags image version parts whose identifier does not fit a fixed pattern, yielding one semantic
 * error whose localized message, looked up by the configured error id, includes the offending id.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
  internal class InvalidImageVersionIdRule : IValidationRule<MvisxPart>
  {
    /// <summary>
    /// Matches the whole id: "version_" followed by exactly ten digits, so version_0000000001
    /// passes while version_12 or one with a trailing suffix fails.
    /// </summary>
    private static readonly Regex NameRegex = new Regex("^version_[0-9]{10}$", RegexOptions.Compiled);
    private readonly string errorId;
    public InvalidImageVersionIdRule(string errorId) => this.errorId = errorId;
    public System.Collections.Generic.IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
    {
      if (!NameRegex.IsMatch(part.Id))
      {
        yield return new ValidationErrorInfo
        {
          Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), part.Id),
          Id = errorId,
          Part = part,
          ErrorType = ValidationErrorType.Semantic
        };
      }
    }
    public bool IsApplicable(MvisxPart part)=>part is MvisxImageVersionPart;
  }
}
