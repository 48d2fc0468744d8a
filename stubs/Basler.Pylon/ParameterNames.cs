// Stands in for the Basler pylon .NET SDK (Basler.Pylon): typed parameter names and the camera
// parameter list PLCamera.
namespace Basler.Pylon
{
    public abstract class ParameterName
    {
        protected ParameterName(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BooleanName : ParameterName
    {
        public BooleanName(string name) : base(name) { }

        public static explicit operator BooleanName(string name)
        {
            return new BooleanName(name);
        }
    }

    public class StringName : ParameterName
    {
        public StringName(string name) : base(name) { }

        public static explicit operator StringName(string name)
        {
            return new StringName(name);
        }
    }

    public class CommandName : ParameterName
    {
        public CommandName(string name) : base(name) { }

        public static explicit operator CommandName(string name)
        {
            return new CommandName(name);
        }
    }

    public class EnumName : ParameterName
    {
        public EnumName(string name) : base(name) { }

        public static explicit operator EnumName(string name)
        {
            return new EnumName(name);
        }
    }

    public class FloatName : ParameterName
    {
        public FloatName(string name) : base(name) { }

        public static explicit operator FloatName(string name)
        {
            return new FloatName(name);
        }
    }

    public class IntegerName : ParameterName
    {
        public IntegerName(string name) : base(name) { }

        public static explicit operator IntegerName(string name)
        {
            return new IntegerName(name);
        }
    }

    /// <summary>
    /// Names of camera parameters and of their enumeration values.
    /// </summary>
    public static class PLCamera
    {
        /// <summary>
        /// Only these few camera parameters are named here, while pylon's PLCamera names many more,
        /// such as ExposureTime and Gain.
        /// </summary>
        public static readonly CommandName AcquisitionStart = new CommandName("AcquisitionStart");
        public static readonly CommandName AcquisitionStop = new CommandName("AcquisitionStop");
        public static readonly IntegerName Width = new IntegerName("Width");
        public static readonly IntegerName Height = new IntegerName("Height");
        public static readonly FloatName ResultingFrameRate = new FloatName("ResultingFrameRate");
        public static readonly FloatName ResultingFrameRateAbs = new FloatName("ResultingFrameRateAbs");
        public static readonly AcquisitionModeEnum AcquisitionMode = new AcquisitionModeEnum();
        public static readonly AutoEnum ExposureAuto = new AutoEnum("ExposureAuto");
        public static readonly AutoEnum BalanceWhiteAuto = new AutoEnum("BalanceWhiteAuto");
        public static readonly PixelFormatEnum PixelFormat = new PixelFormatEnum();

        public sealed class AcquisitionModeEnum : EnumName
        {
            public readonly string Continuous = "Continuous";

            internal AcquisitionModeEnum() : base("AcquisitionMode") { }
        }

        public sealed class AutoEnum : EnumName
        {
            public readonly string Off = "Off";
            public readonly string Once = "Once";
            public readonly string Continuous = "Continuous";

            internal AutoEnum(string name) : base(name) { }
        }

        public sealed class PixelFormatEnum : EnumName
        {
            public readonly string BGR10Packed = "BGR10Packed";
            public readonly string BGR12Packed = "BGR12Packed";
            public readonly string BGR8 = "BGR8";
            public readonly string BGR8Packed = "BGR8Packed";
            public readonly string BGRA8Packed = "BGRA8Packed";
            public readonly string BayerBG10 = "BayerBG10";
            public readonly string BayerBG12 = "BayerBG12";
            public readonly string BayerBG12Packed = "BayerBG12Packed";
            public readonly string BayerBG12p = "BayerBG12p";
            public readonly string BayerBG16 = "BayerBG16";
            public readonly string BayerBG8 = "BayerBG8";
            public readonly string BayerGB10 = "BayerGB10";
            public readonly string BayerGB12 = "BayerGB12";
            public readonly string BayerGB12Packed = "BayerGB12Packed";
            public readonly string BayerGB12p = "BayerGB12p";
            public readonly string BayerGB16 = "BayerGB16";
            public readonly string BayerGB8 = "BayerGB8";
            public readonly string BayerGR10 = "BayerGR10";
            public readonly string BayerGR12 = "BayerGR12";
            public readonly string BayerGR12Packed = "BayerGR12Packed";
            public readonly string BayerGR12p = "BayerGR12p";
            public readonly string BayerGR16 = "BayerGR16";
            public readonly string BayerGR8 = "BayerGR8";
            public readonly string BayerRG10 = "BayerRG10";
            public readonly string BayerRG12 = "BayerRG12";
            public readonly string BayerRG12Packed = "BayerRG12Packed";
            public readonly string BayerRG12p = "BayerRG12p";
            public readonly string BayerRG16 = "BayerRG16";
            public readonly string BayerRG8 = "BayerRG8";
            public readonly string Mono10 = "Mono10";
            public readonly string Mono10Packed = "Mono10Packed";
            public readonly string Mono12 = "Mono12";
            public readonly string Mono12Packed = "Mono12Packed";
            public readonly string Mono12p = "Mono12p";
            public readonly string Mono16 = "Mono16";
            public readonly string Mono8 = "Mono8";
            public readonly string Mono8Signed = "Mono8Signed";
            public readonly string RGB10Packed = "RGB10Packed";
            public readonly string RGB10Planar = "RGB10Planar";
            public readonly string RGB10V1Packed = "RGB10V1Packed";
            public readonly string RGB10V2Packed = "RGB10V2Packed";
            public readonly string RGB12Packed = "RGB12Packed";
            public readonly string RGB12Planar = "RGB12Planar";
            public readonly string RGB12V1Packed = "RGB12V1Packed";
            public readonly string RGB16Planar = "RGB16Planar";
            public readonly string RGB8 = "RGB8";
            public readonly string RGB8Packed = "RGB8Packed";
            public readonly string RGB8Planar = "RGB8Planar";
            public readonly string RGBA8Packed = "RGBA8Packed";
            public readonly string YCbCr422_8 = "YCbCr422_8";
            public readonly string YUV411Packed = "YUV411Packed";
            public readonly string YUV422Packed = "YUV422Packed";
            public readonly string YUV422_YUYV_Packed = "YUV422_YUYV_Packed";
            public readonly string YUV444Packed = "YUV444Packed";

            internal PixelFormatEnum() : base("PixelFormat") { }
        }
    }
}
