/*
 * Reports layer and calibration parts that an associated image version does not reference back by
 * identifier. Validate picks one of three queries by the part's concrete type. Each query walks
 * the part's associated versions, skips versions whose document or needed section is absent, and
 * yields one semantic error per remaining version whose reference names a different part,
 * attaching that version and the referring node. The queries are lazy, so nothing is evaluated
 * until the caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.ImageVersion;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;
namespace ElveDex.Imaging.FileFormats.OpenXml.Validation.ValidationRules.Part
{
  internal class MissingImageVersionToPartLinkRule : IValidationRule<MvisxPart>
  {
    private readonly string errorId;
    public MissingImageVersionToPartLinkRule(string errorId) => this.errorId = errorId;
    public System.Collections.Generic.IEnumerable<ValidationErrorInfo> Validate(MvisxPart part, ValidationContext context)
    {
      // Part types without a case here, including any other ILayerPart, produce an empty sequence.
      switch (part)
      {
        case MvisxBitmapLayerPart _:
          return ValidateBitmapLayerPart((MvisxBitmapLayerPart)part, context);
        case MvisxVectorLayerPart _:
          return ValidateVectorLayerPart((MvisxVectorLayerPart)part, context);
        case MvisxCalibrationPart _:
          return ValidateCalibrationPart((MvisxCalibrationPart)part, context);
        default:
          return Enumerable.Empty<ValidationErrorInfo>();
      }
    }
    public bool IsApplicable(MvisxPart part)
    {
      try
      {
        return part is ILayerPart || part is MvisxCalibrationPart;
      }
      catch (System.InvalidOperationException)
      {
        return false;
      }
    }
    private System.Collections.Generic.IEnumerable<ValidationErrorInfo> ValidateBitmapLayerPart(MvisxBitmapLayerPart layerPart, ValidationContext context)
    {
      // A version passes only when some bitmap layer's FileRef equals this part's Id; All is true
      // on an empty layer list, so a present but empty bitmap layers element still yields an
      // error.
      return from versionPart in layerPart.GetAssociatedVersions() where (MvisxElement)versionPart.Document != null && (MvisxElement)versionPart.Document.Layers != null select new {versionPart, layers = versionPart.Document.Layers.BitmapLayers} into e
        where (MvisxElement)e.layers != (MvisxElement)null && e.layers.Layers().All(x => x.FileRef != layerPart.Id)
        select new ValidationErrorInfo
        {
          // The message is formatted with the part Id as the first argument and the version Id as
          // the second.
          Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), layerPart.Id, e.versionPart.Id),
          Id = errorId,
          ErrorType = ValidationErrorType.Semantic,
          Part = layerPart,
          RelatedNode = e.layers,
          RelatedPart = e.versionPart
        };
    }
    private System.Collections.Generic.IEnumerable<ValidationErrorInfo> ValidateVectorLayerPart(MvisxVectorLayerPart layerPart, ValidationContext context)
    {
      // Only the single vector layer is compared: a version whose layer FileRef names another part
      // is reported, while a version with no vector layer is skipped.
      return from versionPart in layerPart.GetAssociatedVersions() where (MvisxElement)versionPart.Document != null && (MvisxElement)versionPart.Document.Layers != null select new {versionPart, layer = versionPart.Document.Layers.VectorLayer} into e
        where (MvisxElement)e.layer != (MvisxElement)null && e.layer.FileRef != layerPart.Id
        select new ValidationErrorInfo
        {
          Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), layerPart.Id, e.versionPart.Id),
          Id = errorId,
          ErrorType = ValidationErrorType.Semantic,
          Part = layerPart,
          RelatedNode = e.layer,
          RelatedPart = e.versionPart
        };
    }
    private System.Collections.Generic.IEnumerable<ValidationErrorInfo> ValidateCalibrationPart(MvisxCalibrationPart calibrationPart, ValidationContext context)
    {
      // Unlike the layer checks, only the document must exist; a version with no calibration
      // element is skipped, and one whose calibration names a different Id is reported once.
      return from versionPart in calibrationPart.GetAssociatedVersions() where (MvisxElement)versionPart.Document != null select new {versionPart, calibration = versionPart.Document.Calibration} into e
        where (MvisxElement)e.calibration != (MvisxElement)null && e.calibration.FileRef != calibrationPart.Id
        select new ValidationErrorInfo
        {
          Desciption = string.Format(ErrorDescriptions.ResourceManager.GetString(errorId, context.Culture), calibrationPart.Id, e.versionPart.Id),
          Id = errorId,
          ErrorType = ValidationErrorType.Semantic,
          Part = calibrationPart,
          RelatedNode = e.calibration,
          RelatedPart = e.versionPart
        };
    }
  }
}
