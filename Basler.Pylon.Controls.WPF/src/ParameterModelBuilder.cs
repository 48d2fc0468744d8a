using System;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// This class creates WPF depending model base classes based on a IParameter object.
    /// </summary>
    internal static class ParameterModelBuilder
    {
        /// <summary>
        /// Creates a model based on the given parameter.
        /// </summary>
        /// <param name="parameter">The parameter object.</param>
        /// <returns>A BaseParameterModel object. Null in case of an error.</returns>
        public static BaseParameterModel Build(IParameter parameter)
        {
            // The model is chosen by the reported type and then cast, so a parameter whose type
            // tag does not match its interface throws InvalidCastException.
            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.String)
            {
                return new StringParameterModel((IStringParameter)parameter);
            }

            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.Command)
            {
                return new CommandParameterModel((ICommandParameter)parameter);
            }

            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.Integer)
            {
                return new IntegerParameterModel((IIntegerParameter)parameter);
            }

            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.Float)
            {
                return new FloatParameterModel((IFloatParameter)parameter);
            }

            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.Boolean)
            {
                return new BooleanParameterModel((IBooleanParameter)parameter);
            }
            if (parameter.GetParameterType() == ParameterPropertyEnums.ParameterType.Enumeration)
            {
                return new EnumParameterModel((IEnumParameter)parameter);
            }

            // Unknown types return null, and so does any type without a mapping; a null parameter
            // throws at the first check.
            return null;
        }
    }

}
