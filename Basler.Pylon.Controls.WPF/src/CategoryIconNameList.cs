using System.Collections.Generic;
using Basler.Pylon.Controls.Common.Parameters;

// ReSharper disable once CheckNamespace
namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Serves as a list of supported icon names to determine which icon should be shown in the category list item.
    /// </summary>
    /// <remarks>
    /// Contains the icon mapping based on <c>ParameterNames</c>. If no icon key is available for the parameter tree node,
    /// a default mapping exists.
    /// <para>Statistic count is in chunk data, but this two parameters are in chunk data root node as two individual leaf nodes; therefore the icon set is hardcoded here</para>
    /// </remarks>
    public static class CategoryIconNameList
    {
        // ReSharper disable once InconsistentNaming
        private const string DefaultIconKey = "DefaultGeometry";

        // contains icon mapping based on the parameter tree node name
        private static readonly Dictionary<string, string> IconKeyList = new Dictionary<string, string>
        {
            //Category nodes
            {"ActionControl", "ActionGeometry"},
            {"AutoFunctions", "AutoFunctionsGeometry"}, //1.0 compatibility
            {"AutoFunctionControl", "AutoFunctionsGeometry"}, //2.0
            {"ChunkDataControl", "ChunkDataGeometry"}, //1.0 compatibility
            {"ChunkData", "ChunkDataGeometry"}, //2.0
            {"ChunkDataStreams", "ChunkDataStreamsGeometry"},
            {"ColorImprovementsControl", "ColorImprovementsGeometry"},
            {"ColorOverexposureCompensation", "ColorOverexplosereGeometry"},
            {"DeviceInformation", "DeviceInformationGeometry"},
            {"AnalogControl", "AnalogGeometry"}, //1.0 compatibility
            {"AnalogControls", "AnalogGeometry"}, //2.0
            {"ImageFormatControl", "ImageFormatGeometry"}, //1.0 compatibility
            {"ImageFormat", "ImageFormatGeometry"}, //2.0
            {"ImageQualityControl", "ImageQualityGeometry"},
            {"AOI", "AOIGeometry"},
            {"AcquisitionControl", "AcquisitionGeometry"}, //1.0 compatibility
            {"AcquisitionTrigger", "AcquisitionGeometry"}, //2.0
            {"Device", "DeviceGeometry"},
            {"DeviceControl", "DeviceGeometry"},
            {"LUTControl", "LUTGeometry"}, //1.0 compatibility
            {"LUTControls", "LUTGeometry"}, //2.0
            {"DigitalIOControl", "DigitalIOGeometry"}, //1.0 compatibility
            {"DigitalIO", "DigitalIOGeometry"}, //2.0
            {"CounterAndTimerControl", "TimerGeometry"}, //1.0 compatibility
            {"TimerControls", "TimerGeometry"}, //2.0
            {"TimerControl", "TimerGeometry"},
            {"EventControl", "EventGeometry"},
            {"EventsGeneration", "EventsGenerationGeometry"}, //2.0 software trigger
            {"FeatureSets", "FeatureSetsGeometry"},
            {"FrequencyConverter", "FrequencyConverterGeometry"},
            {"SequenceControl", "SequenceGeometry"}, //1.0 compatibility
            {"SequencerControl", "SequenceGeometry"}, //2.0
            {"Shading", "ShadingGeometry"},
            {"ShaftEncoderModule", "ShaftEncoderModuleGeometry"},
            {"SoftwareSignalControl", "SoftwareSignalGeometry"},
            {"UserSetControl", "UserSetGeometry"}, //1.0 compatibility
            {"UserSets", "UserSetGeometry"}, //2.0
            {"TransportLayerControl", "TransportLayerGeometry"}, //1.0 compatibility
            {"TransportLayer", "TransportLayerGeometry"}, //2.0
            {"UserDefinedValues", "UserDefinedValuesGeometry"}, //1.0 compatibility
            {"UserDefinedValueControl", "UserDefinedValuesGeometry"}, //2.0 
            {"RemoveParameterLimitControl", "RemoveParamLimitsGeometry"}, //1.0 compatibility
            {"RemoveParamLimits", "RemoveParamLimitsGeometry"}, //2.0
            {"ExpertFeatureAccess", "ExpertFeatureAccessGeometry"},
            {"FileAccessControl", "FileAccessGeometry"},
            
            {"Statistic", "ChunkDataGeometry"}, // don't appear as parameter node since they are enumeration entries of the ChunkSelector
            {"Transport Layer", "TransportLayerGeometry"}, // 1.0 compatibility
            {"Stream", "SequenceGeometry"}, // don't appear as parameter node, needed for fallback mechanism
        };

        /// <summary>
        /// Returns the icon key for a <c>ParameterNode</c>.
        /// </summary>
        public static string GetIconKeyForNode(ParameterNode node)
        {
            // Lookup is by exact, case-sensitive node name; any name not in the table falls back
            // to the default geometry key.
            return IconKeyList.ContainsKey(node.Name) ? IconKeyList[node.Name] : DefaultIconKey;
        }

        /// <summary>
        /// Returns the icon key based on the parameter name.
        /// </summary>
        public static string GetIconKeyForParameterName(string name)
        {
            // Same lookup as for a node, for names such as "Statistic" or "Stream" that never
            // appear as parameter nodes.
            return IconKeyList.ContainsKey(name) ? IconKeyList[name] : DefaultIconKey;
        }

        /// <summary>
        /// Returns the default icon key.
        /// </summary>
        public static string GetDefaultIconKey()
        {
            // Exposed so callers can fall back to the same key the lookups return for unknown
            // names.
            return DefaultIconKey;
        }
    }
}
