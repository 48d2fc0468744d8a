using System;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Contains settings identifiers for types that are found in multiple types
    /// </summary>
    public static class CommonSettingsIdentities
    {
        /// <summary>
        /// These ids are part of the localization resource keys and are matched by device lookups,
        /// so changing one breaks both.
        /// </summary>
        public static readonly Guid Resolution = new Guid("2132370B-5AA4-4D7D-87B2-501A12950437");
        public static readonly Guid FrameRate = new Guid("5BE79D6E-87DE-4EA1-A903-E80D393AE113");
        public static readonly Guid FrameRateLevel = new Guid("A974C422-913E-4A3D-B190-42C0C71F9128");

        // Color control
        public static readonly Guid Brightness = new Guid("D1FCD999-8AAC-4CA5-A2C2-0B47BDF02D86");
        public static readonly Guid Contrast = new Guid("C2DA6786-7854-4BC8-B2D2-8324C18242AC");
        public static readonly Guid Gamma = new Guid("BD3C2C01-A6B0-4818-BE3F-9706B97C4376");
        public static readonly Guid Hue = new Guid("E66E4747-4C42-4E31-B251-CB3D2B11D398");
        public static readonly Guid Saturation = new Guid("36C6729E-EC10-4EA7-A496-32A1B167C849");
        public static readonly Guid PixelFormat = new Guid("7A2125B2-3641-4949-AA56-BECA3AFB6C97");

        /// <summary>
        /// Sharpness Setting
        /// </summary>
        public static readonly Guid Sharpness = new Guid("64447F8E-AF39-4ACD-9F83-61712725F873");
        /// <summary>
        /// Color enable setting
        /// </summary>
        public static readonly Guid ColorEnable = new Guid("3D412484-D780-44A4-8DD6-8A8E9F8D5360");
        /// <summary>
        /// Auto white balance setting
        /// </summary>
        public static readonly Guid AutoWhiteBalance = new Guid("A36714D9-C101-4C02-A99F-D481D4DAAA70");

        /// <summary>
        /// White Balance Setting
        /// </summary>
        public static readonly Guid WhiteBalance = new Guid("D15B9093-8C19-43BB-8531-CA3404A4B3DD");
        /// <summary>
        /// White balance mode setting
        /// </summary>
        public static readonly Guid WhiteBalanceMode = new Guid("3825E239-86AB-4DE9-8D47-E7A6B019304B");
        /// <summary>
        /// White balance tint setting
        /// </summary>
        public static readonly Guid WhiteBalanceTint = new Guid("1B47D9F4-3199-4F71-9F1E-EDE638775FAF");
        /// <summary>
        /// White balance red setting
        /// </summary>
        public static readonly Guid WhiteBalanceRedGain = new Guid("CB883BA6-BE2A-41C0-8B3B-93A90BFAC9B7");
        /// <summary>
        /// White balance blue setting
        /// </summary>
        public static readonly Guid WhiteBalanceBlueGain = new Guid("5334FB50-1488-43E5-BC38-45679024A04E");
        /// <summary>
        /// Backlight compensation setting
        /// </summary>
        public static readonly Guid BacklightCompensation = new Guid("98134708-7627-4351-A150-BCFB757296FF");
        /// <summary>
        /// Gain Setting
        /// </summary>
        public static readonly Guid Gain = new Guid("F916699B-1847-4A8C-981B-1FB6038AE423");
        /// <summary>
        /// Powerline frequency setting
        /// </summary>
        public static readonly Guid PowerlineFrequencySettings = new Guid("0EC05A86-DC7D-4F8E-B836-AA52BEDAD414");
        /// <summary>
        /// Auto exposure priority setting
        /// </summary>
        public static readonly Guid AutoExposurePrioritySettings = new Guid("71821419-FD49-488D-8044-E243F5A886A2");

        // Video Proc Amp
        public static readonly Guid FlipHorizontal = new Guid("16E42F15-7F0F-4C0B-BDF4-AD1A0E09CB4D");
        /// <summary>
        /// Written in lower case, unlike the others; Guid parsing ignores case, so the value is the
        /// same either way.
        /// </summary>
        public static readonly Guid FlipVertical = new Guid("04bbefa9-af53-46c7-8ad8-f7673a4d7f55");
        public static readonly Guid FlipMode = new Guid("7FB0BC01-39FE-4C90-8F95-5125B67277C2");

        // Exposure Settings
        /// <summary>
        /// Manual exposure level setting
        /// </summary>
        public static readonly Guid Exposure = new Guid("A5A811C3-6A17-464F-823C-3787BA8C026B");
        /// <summary>
        /// Auto exposure target setting
        /// </summary>
        public static readonly Guid AutoExposureTarget = new Guid("B5A37286-335D-4AF3-8EC0-DCB98281AD7F");
        /// <summary>
        /// Auto exposure setting
        /// </summary>
        public static readonly Guid AutoExposure = new Guid("03D9D9AF-A9F2-48A2-94D9-A66C6A6B56FF");
        /// <summary>
        /// Auto exposure continuous active setting
        /// </summary>
        public static readonly Guid AutoExposureContinuous = new Guid("CAAC214A-2641-46C1-A0BA-69FCC6CA0D65");
        /// <summary>
        /// Is auto exposure continuous mode active setting
        /// </summary>
        public static readonly Guid IsAutoExposureContinuousModeActive = new Guid("77D55F61-08EF-4089-A316-499CEAC99AAB");

        // Others
        public static readonly Guid CameraName = new Guid("B16EB958-AF0A-4C17-8961-2685F7AB6C18");
        public static readonly Guid AdvancedSettings = new Guid("706D8F17-0BCB-433C-9CD9-935002663741");

        // Denoise
        public static readonly Guid Denoise = new Guid("F2CE0D8D-5C08-4764-AE66-00433D3560DC");
        /// <summary>
        /// Ids share one space across all settings; a duplicate would make GetSetting throw,
        /// because it uses Single.
        /// </summary>
        public static readonly Guid RealTime = new Guid("E2E57960-C458-4540-B79F-6077BCE6BE0F");

        // Range Chart Settings
        public static readonly Guid LevelRangeAuto = new Guid("AC1C411C-DE26-4872-A94D-D684AF78412E");
        public static readonly Guid LevelRangeRed = new Guid("42ECDF7C-06B2-46DE-8EFF-732B3ED3847C");
        public static readonly Guid LevelRangeGreen = new Guid("919A0103-224D-4345-970D-46C0FFE0D0B6");
        public static readonly Guid LevelRangeBlue = new Guid("DD61D603-E277-4DCD-9FCC-4F20037791A2");
        public static readonly Guid LevelRangeGray = new Guid("5DF1847B-8F56-4784-A2CD-0C762EB6EBFC");

        // TONE SETTINGS
        public static readonly Guid LinearToneMapping = new Guid("3DDE05A0-A8A7-4908-B379-F9E0628E6195");
        public static readonly Guid CurveToneMapping = new Guid("D9870A1E-317D-46A1-9B92-189270421222");

        /// <summary>
        /// Sensor Temperature
        /// </summary>
        public static readonly Guid SensorTemperature = new Guid("C1C3730F-CA13-43D8-9B84-8DAE7D553FD7");
    }

}
