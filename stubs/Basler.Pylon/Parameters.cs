// Stands in for the Basler pylon .NET SDK (Basler.Pylon): parameter interfaces, parameter names,
// advanced property keys and parameter events.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    public interface IParameter
    {
        IAdvancedParameterAccess Advanced { get; }

        string FullName { get; }

        string Name { get; }

        bool IsReadable { get; }

        bool IsWritable { get; }

        event EventHandler<ParameterChangedEventArgs> ParameterChanged;

        event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;
    }

    public interface IAdvancedParameterAccess
    {
        bool ContainsProperty(string name);

        string GetProperty(string name);

        string GetPropertyOrDefault(string key, string defaultValue);
    }

    public interface IBooleanParameter : IParameter
    {
        void SetValue(bool value);

        bool GetValue();
    }

    public interface IStringParameter : IParameter
    {
        void SetValue(string value);

        string GetValue();

        int GetMaxLength();
    }

    public interface ICommandParameter : IParameter
    {
        void Execute();
    }

    public interface IEnumParameter : IParameter, IEnumerable<string>
    {
        bool CanSetValue(string value);

        void SetValue(string value);

        IEnumerable<string> GetAllValues();

        string GetValue();

        IAdvancedParameterAccess GetAdvancedValueProperties(string value);
    }

    public interface IFloatParameter : IParameter
    {
        void SetValue(double value);

        double GetValue();

        double GetMaximum();

        double GetMinimum();

        double? GetIncrement();
    }

    public interface IIntegerParameter : IParameter
    {
        void SetValue(long value);

        long GetValue();

        long GetMaximum();

        long GetMinimum();

        long GetIncrement();
    }

    public interface IParameterCollection : IEnumerable<IParameter>
    {
        IParameter this[string name] { get; }

        IBooleanParameter this[BooleanName name] { get; }

        IStringParameter this[StringName name] { get; }

        ICommandParameter this[CommandName name] { get; }

        IEnumParameter this[EnumName name] { get; }

        IFloatParameter this[FloatName name] { get; }

        IIntegerParameter this[IntegerName name] { get; }

        bool Contains(string name);

        bool Contains(FloatName name);

        void Poll(long elapsedTime);

        IEnumerable<string> GetParameterRelation(string name, ParameterRelation relation, bool filterInternalParameters);
    }

    /// <summary>
    /// Names of the node maps that parameter paths start with.
    /// </summary>
    public static class ParameterPath
    {
        public const string CameraDevice = "CameraDevice";
        public const string DeviceTransportLayer = "TransportLayer";
        public const string StreamGrabber0 = "StreamGrabber0";
    }

    public enum ParameterRelation
    {
        Category,
        Selector,
        SelectorReverse,
        Visiblity
    }

    public static class AdvancedParameterAccessKey
    {
        public const string DisplayName = "DisplayName";
        public const string Description = "Description";
        public const string Visibility = "Visibility";
        public const string Representation = "Representation";
        public const string AccessMode = "AccessMode";
        public const string Unit = "Unit";
    }

    public class ParameterChangedEventArgs : EventArgs
    {
    }

    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(object currentValue)
        {
            CurrentValue = currentValue;
        }

        public object CurrentValue { get; private set; }
    }

    /// <summary>
    /// Helpers on the parameter interfaces.
    /// </summary>
    public static class ParameterExtensions
    {
        public static T GetPropertyOrDefault<T>(this IAdvancedParameterAccess access, string key, T defaultValue)
        {
            if (!access.ContainsProperty(key))
                return defaultValue;
            return (T)Convert.ChangeType(access.GetProperty(key), typeof(T));
        }

        public static string GetValueOrDefault(this IEnumParameter parameter, string defaultValue)
        {
            return parameter.IsReadable ? parameter.GetValue() : defaultValue;
        }

        public static bool TrySetValue(this IEnumParameter parameter, string value)
        {
            if (!parameter.IsWritable || !parameter.CanSetValue(value))
                return false;
            parameter.SetValue(value);
            return true;
        }

        public static bool TrySetValue(this IEnumParameter parameter, IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                if (parameter.TrySetValue(value))
                    return true;
            }
            return false;
        }

        public static bool TrySetValue(this IIntegerParameter parameter, long value)
        {
            if (!parameter.IsWritable || value < parameter.GetMinimum() || value > parameter.GetMaximum())
                return false;
            parameter.SetValue(value);
            return true;
        }
    }
}
