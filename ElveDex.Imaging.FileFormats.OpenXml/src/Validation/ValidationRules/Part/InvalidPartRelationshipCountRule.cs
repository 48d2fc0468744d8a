/*
 * Checks that a package part has a number of relationships of one type within an inclusive range,
 * and reports a package error formatted with the count, the type and both bounds. The rule applies
 * to a part only when the part's package can be read and the optional predicate accepts the part.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
  internal class InvalidPartRelationshipCountRule : IValidationRule<MvisxPart>
  {
    private readonly string relashionshipType;
    private readonly string errorId;
    private readonly int minCount;
    private readonly int maxCount;
    private readonly Func<MvisxPart, bool> isApplicable;
    /// <summary>
    /// With the defaults, the minimum is 0 and the maximum is int.MaxValue, so any count passes; a
    /// null predicate accepts every part.
    /// </summary>
    public InvalidPartRelationshipCountRule(
      string relashionshipType,
      string errorId,
      int minimumCount = 0,
      int maximumCount = int.MaxValue,
      Func<MvisxPart, bool> predicate = null)
    {
      this.relashionshipType = relashionshipType;
      this.errorId = errorId;
      this.minCount = minimumCount;
      this.maxCount = maximumCount;
      this.isApplicable = predicate ?? (x => true);
    }
    public System.Collections.Generic.IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
    {
      int count = part.Part.GetRelationshipsByType(relashionshipType).Count();
      // Both bounds are inclusive: with minimum 1 and maximum 1, a count of 0 or 2 yields an error
      // and a count of 1 yields none.
      if (count < minCount || count > maxCount)
      {
        yield return new ValidationErrorInfo
        {
          Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), count, relashionshipType, minCount, maxCount),
          ErrorType = ValidationErrorType.Package,
          Id = errorId,
          Part = part
        };
      }
    }
    public bool IsApplicable(MvisxPart part)
    {
      // If reading the package throws InvalidOperationException, the part counts as not
      // applicable, so callers that check applicability first never query its relationships.
      try
      {
        object obj = part.Part.Package;
      }
      catch (InvalidOperationException)
      {
        return false;
      }
      return isApplicable(part);
    }
  }
}
