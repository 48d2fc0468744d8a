/*
 * Chooses the icon file name for a parameter from its type, its value representation and whether
 * it is writable. Integer parameters are looked up by representation and other types by parameter
 * type, each in an enabled or a disabled table. Any key missing from the chosen table falls back
 * to a default name. Only IsWritable decides between the enabled and disabled tables; readability
 * is not consulted.
 */
using System.Collections.Generic;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.Common.Helpers
{
    public static class ParameterIconNameList
    {
        /// <summary>
        /// Every representation maps to the same file here, so giving one representation its own
        /// icon means editing only its entry.
        /// </summary>
        private static readonly Dictionary<ParameterValueRepresentation, string> EnabledIntegerIconNames =
            new Dictionary<ParameterValueRepresentation, string>
            {
                {ParameterValueRepresentation.Boolean, "IntegerLinearFeature.png"},
                {ParameterValueRepresentation.HexNumber, "IntegerLinearFeature.png"},
                {ParameterValueRepresentation.Linear, "IntegerLinearFeature.png"},
                {ParameterValueRepresentation.Logarithmic, "IntegerLinearFeature.png"},
                {ParameterValueRepresentation.PureNumber, "IntegerLinearFeature.png"},
                {ParameterValueRepresentation.Undefined, "IntegerLinearFeature.png"}
            };

        /// <summary>
        /// Disabled counterparts of the integer table, again one file for all six entries.
        /// </summary>
        private static readonly Dictionary<ParameterValueRepresentation, string> DisabledIntegerIconNames =
            new Dictionary<ParameterValueRepresentation, string>
            {
                {ParameterValueRepresentation.Boolean, "IntegerLinearFeatureDisabled.png"},
                {ParameterValueRepresentation.HexNumber, "IntegerLinearFeatureDisabled.png"},
                {ParameterValueRepresentation.Linear, "IntegerLinearFeatureDisabled.png"},
                {ParameterValueRepresentation.Logarithmic, "IntegerLinearFeatureDisabled.png"},
                {ParameterValueRepresentation.PureNumber, "IntegerLinearFeatureDisabled.png"},
                {ParameterValueRepresentation.Undefined, "IntegerLinearFeatureDisabled.png"}
            };

        /// <summary>
        /// Integer has no entry because integer parameters are resolved through the representation
        /// tables before these are consulted; any other unlisted type falls back to
        /// DefaultEnabledIconName.
        /// </summary>
        private static readonly Dictionary<ParameterType, string> EnabledIconNames =
            new Dictionary<ParameterType, string>
            {
                {ParameterType.Command, "CommandFeature.png"},
                {ParameterType.Enumeration, "EnumFeature.png"},
                {ParameterType.Float, "FloatFeature.png"},
                {ParameterType.StringNode, "StringFeature.png"},
                {ParameterType.Boolean, "BooleanFeature.png"}
            };

        private static readonly Dictionary<ParameterType, string> DisabledIconNames =
            new Dictionary<ParameterType, string>
            {
                {ParameterType.Command, "CommandFeatureDisabled.png"},
                {ParameterType.Enumeration, "EnumFeatureDisabled.png"},
                {ParameterType.Float, "FloatFeatureDisabled.png"},
                {ParameterType.StringNode, "StringFeatureDisabled.png"},
                {ParameterType.Boolean, "BooleanFeatureDisabled.png"}
            };

        private const string DefaultEnabledIconName = "DefaultEnabledFeature.png";
        private const string DefaultDisabledIconName = "DefaultDisabledFeature.png";

        public static string GetIconNameForParameter(IParameter parameter)
        {
            var parameterType = parameter.GetParameterType();
            var representationType = parameter.GetParameterValueRepresentation();

            // Integer parameters branch first, so a representation missing from the integer tables
            // yields a default name, never a type-based icon.
            if (parameterType == ParameterType.Integer)
            {
                if (parameter.IsWritable)
                {
                    return EnabledIntegerIconNames.ContainsKey(representationType)
                        ? EnabledIntegerIconNames[representationType]
                        : DefaultEnabledIconName;
                }
                return DisabledIntegerIconNames.ContainsKey(representationType)
                    ? DisabledIntegerIconNames[representationType]
                    : DefaultDisabledIconName;
            }
                                
            // Example: a writable Float parameter returns FloatFeature.png, a non-writable one
            // FloatFeatureDisabled.png, and a writable type missing from EnabledIconNames returns
            // DefaultEnabledFeature.png.
            if (parameter.IsWritable)
            {
                return EnabledIconNames.ContainsKey(parameterType)
                    ? EnabledIconNames[parameterType]
                    : DefaultEnabledIconName;
            }

            return DisabledIconNames.ContainsKey(parameterType)
                ? DisabledIconNames[parameterType]
                : DefaultDisabledIconName;
        }

        /// <summary>
        /// Exposes the fallback names so callers can use the same defaults as
        /// GetIconNameForParameter.
        /// </summary>
        public static string GetDefaultEnabledIconName()
        {
            return DefaultEnabledIconName;
        }

        public static string GetDefaultDisabledIconName()
        {
            return DefaultDisabledIconName;
        }
    }
}
