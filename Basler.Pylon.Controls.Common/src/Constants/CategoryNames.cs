namespace Basler.Pylon.Controls.Common.Constants
{
	/// <summary>
	/// Category names
	/// </summary>
	public static class CategoryNames
	{
		///<summary>
		/// The category name of action controls
		/// </summary>
		public const string ActionControl = "ActionControl";

		///<summary>
		/// The category name of auto functions controls
		/// </summary>
		public const string AutoFunctionsControl = "AutoFunctionsControl";

		///<summary>
		/// The category name of auto functions feature
		/// </summary>
		public const string AutoFunctions = "AutoFunctions";

		///<summary>
		/// The category name of auto functions control.
		/// </summary>
		public const string AutoFunctionControl = "AutoFunctionControl";

		///<summary>
		/// The category name of chunk data controls
		/// </summary>
		public const string ChunkDataControl = "ChunkDataControl";

		///<summary>
		/// The category name of chunk data
		/// </summary>
		public const string ChunkData = "ChunkData";

		///<summary>
		/// The category name of chunk data streams
		/// </summary>
		public const string ChunkDataStreams ="ChunkDataStreams";

		///<summary>
		/// The category name of chunk data stream controls
		/// </summary>
		public const string ChunkDataStreamsControl = "ChunkDataStreamsControl";

		///<summary>
		/// The category name of analog controls
		/// </summary>
		public const string AnalogControl = "AnalogControl";

		///<summary>
		/// The category name of analog controls
		/// </summary>
		public const string AnalogControls = "AnalogControls";

		///<summary>
		/// The category name of image format controls
		/// </summary>
		public const string ImageFormatControl = "ImageFormatControl";

		///<summary>
		/// The category name of image format
		/// </summary>
		public const string ImageFormat = "ImageFormat";

		///<summary>
		/// The category name of image quality controls
		/// </summary>
		public const string ImageQualityControl = "ImageQualityControl";

		///<summary>
		/// The category name of area of interest
		/// </summary>
		public const string Aoi = "AOI";

		///<summary>
		/// The category name of acquisition control
		/// </summary>
		public const string AcquisitionControl = "AcquisitionControl";

		///<summary>
		/// The category name of acquisition trigger
		/// </summary>
		public const string AcquisitionTrigger = "AcquisitionTrigger";

		///<summary>
		/// The category name of device information
		/// </summary>
		public const string DeviceInformation = "DeviceInformation";

		///<summary>
		/// The category name of lut control
		/// </summary>
		public const string LutControl = "LUTControl";

		///<summary>
		/// The category name of look up tables
		/// </summary>
		public const string LutControls = "LUTControls";

		///<summary>
		/// The category name of digital io control
		/// </summary>
		public const string DigitalIoControl = "DigitalIOControl";

		///<summary>
		/// The category name of digital io
		/// </summary>
		public const string DigitalIo = "DigitalIO";

		///<summary>
		/// The category name of counter and timer controls
		/// </summary>
		public const string CounterAndTimerControl = "CounterAndTimerControl";

		///<summary>
		/// The category name of timers
		/// </summary>
		public const string TimerControls = "TimerControls";

		///<summary>
		/// The category name of event control
		/// </summary>
		public const string EventControl = "EventControl";

		///<summary>
		/// The category name of events generation
		/// </summary>
		public const string EventsGeneration = "EventsGeneration";

		///<summary>
		/// The category name of feature sets
		/// </summary>
		public const string FeatureSets = "FeatureSets";

		///<summary>
		/// The category name of user set control
		/// </summary>
		public const string UserSetControl = "UserSetControl";

		///<summary>
		/// The category name of user sets
		/// </summary>
		public const string UserSets = "UserSets";

		///<summary>
		/// The category name of transport layer controls
		/// </summary>
		public const string TransportLayerControl = "TransportLayerControl";

		///<summary>
		/// The category name of transport layer
		/// </summary>
		public const string TransportLayer = "TransportLayer";

		///<summary>
		/// The category name of user-defined values
		/// </summary>
		public const string UserDefinedValues = "UserDefinedValues";

		///<summary>
		/// The category name of user-defined value controls
		/// </summary>
		public const string UserDefinedValueControl = "UserDefinedValueControl";

		///<summary>
		/// The category name of remove parameter limit controls
		/// </summary>
		public const string RemoveParameterLimitControl = "RemoveParameterLimitControl";

		///<summary>
		/// The category name of remove parameter limits
		/// </summary>
		public const string RemoveParamLimits = "RemoveParamLimits";

		///<summary>
		/// The category name of expert feature access
		/// </summary>
		public const string ExpertFeatureAccess = "ExpertFeatureAccess";

		///<summary>
		/// The category name of file access controls
		/// </summary>
		public const string FileAccessControl = "FileAccessControl";

		///<summary>
		/// The category name of color improvements controls
		/// </summary>
		public const string ColorImprovementsControl = "ColorImprovementsControl";

		///<summary>
		/// The category name of color overexposure compensation
		/// </summary>
		public const string ColorOverexposureCompensation = "ColorOverexposureCompensation";

		///<summary>
		/// The category name of color overexposure controls
		/// </summary>
		public const string ColorOverexplosureControl = "ColorOverexplosureControl";

		///<summary>
		/// The category name of device
		/// </summary>
		public const string Device = "Device";

		///<summary>
		/// The category name of device controls
		/// </summary>
		public const string DeviceControl = "DeviceControl";

		///<summary>
		/// The category name of event generation controls
		/// </summary>
		public const string EventGenerationControl = "EventGenerationControl";

		///<summary>
		/// The category name of feature set controls
		/// </summary>
		public const string FeatureSetsControl = "FeatureSetsControl";

		///<summary>
		/// The category name of frequency converters controls
		/// </summary>
		public const string FrequencyConverterControl = "FrequencyConverterControl";

		///<summary>
		/// The category name of frequency converter
		/// </summary>
		public const string FrequencyConverter = "FrequencyConverter";

		///<summary>
		/// The category name of sequence controls
		/// </summary>
		public const string SequenceControl = "SequenceControl";

		///<summary>
		/// The category name of sequencer controls
		/// </summary>
		public const string SequencerControl = "SequencerControl";

		///<summary>
		/// The category name of shading controls
		/// </summary>
		public const string ShadingControl = "ShadingControl";

		///<summary>
		/// The category name of shading
		/// </summary>
		public const string Shading = "Shading";

		///<summary>
		/// The category name of shaft encoder module controls
		/// </summary>
		public const string ShaftEncoderModuleControl = "ShaftEncoderModuleControl";

		///<summary>
		/// The category name of shaft encoder module
		/// </summary>
		public const string ShaftEncoderModule = "ShaftEncoderModule";

		///<summary>
		/// The category name of software signal controls
		/// </summary>
		public const string SoftwareSignalControl = "SoftwareSignalControl";

		///<summary>
		/// The category name of timer controls
		/// </summary>
		public const string TimerControl = "TimerControl";
		/// <summary>
		/// The category name of statistic text constant.
		/// </summary>
		public const string StatisticControl = "Statistic";

		/// <summary>
		/// The category name of Transport Layer custom category.
		/// </summary>
		public const string TransportLayerCustomCategory = "Transport Layer";

		/// <summary>
		/// The category name of Stream custom category.
		/// </summary>
		public const string StreamCustomCategory = "Stream";
	}
}
