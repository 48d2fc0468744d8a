using System.Xml.Serialization;
using Catel.Data;
using ElveDex.Common;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.Models
{
    /// <summary>
    /// Information about some image that is required for image's
    /// saving, i.e. UIContext
    /// </summary>
    [XmlRoot("imageLayer", Namespace = "http://schemas.vendor.example/elvedex/2014/metadata")]
    public class ImageLayerMetadata : ModelBase
    {
        /// <summary>
        /// calibration unit
        /// </summary>
        public static readonly PropertyData CalibrationUnitProperty = RegisterProperty("CalibrationUnit", typeof(LengthUnit), LengthUnit.Pixel);
          
        /// <summary>
        /// calibration unit multiplier
        /// </summary>
        public static readonly PropertyData CalibrationCoefficientProperty = RegisterProperty("CalibrationCoefficient", typeof(double), 1.0);

        /// <summary>
        /// Gets/sets calibration unit
        /// </summary>
        [XmlElement]
        public LengthUnit CalibrationUnit
        {
            get
            {
                return GetValue<LengthUnit>(CalibrationUnitProperty);
            }
            set
            {
                SetValue(CalibrationUnitProperty, value);
            }
        }

        /// <summary>
        /// Gets/sets calibration unit coefficient
        /// </summary>
        [XmlElement]
        public double CalibrationCoefficient
        {
            get
            {
                return GetValue<double>(CalibrationCoefficientProperty);
            }
            set
            {
                SetValue(CalibrationCoefficientProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageLayerMetadata"/> class.
        /// </summary>
        public ImageLayerMetadata() : base()
        {
        }
    }
}
