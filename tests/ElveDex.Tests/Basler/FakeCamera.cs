using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Basler.Pylon;

namespace ElveDex.Tests.Basler
{
    /// <summary>
    /// Test doubles of the device SDK's camera and parameter interfaces: parameters carry their
    /// advanced properties, the camera answers parameter relations from a table.
    /// </summary>
    internal class FakeParameter : IParameter, IAdvancedParameterAccess
    {
        /// <summary>
        /// Public so that a test can add or change advanced properties after construction;
        /// GetProperty and ContainsProperty read only this table.
        /// </summary>
        public readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

        public FakeParameter(string name, string visibility = "Beginner")
        {
            Name = name;
            // Passing null leaves Visibility out altogether, so ContainsProperty reports false for
            // it and GetPropertyOrDefault returns the given default.
            if (visibility != null)
                Properties[AdvancedParameterAccessKey.Visibility] = visibility;
        }

        public IAdvancedParameterAccess Advanced => this;
        /// <summary>
        /// This full name, not Name, is the one Relate puts into the relation keys.
        /// </summary>
        public string FullName => "@CameraDevice/" + Name;
        public string Name { get; }
        public bool IsReadable => true;
        public bool IsWritable => true;
        /// <summary>
        /// Empty add and remove accessors drop every handler, so nothing subscribed here is ever
        /// called.
        /// </summary>
        public event EventHandler<ParameterChangedEventArgs> ParameterChanged { add { } remove { } }
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged { add { } remove { } }
        public bool ContainsProperty(string name) => Properties.ContainsKey(name);
        public string GetProperty(string name) => Properties.TryGetValue(name, out var value) ? value : null;
        public string GetPropertyOrDefault(string key, string defaultValue) => GetProperty(key) ?? defaultValue;
    }

    internal class FakeFloatParameter : FakeParameter, IFloatParameter
    {
        public FakeFloatParameter(string name, string visibility = "Beginner") : base(name, visibility) { }
        /// <summary>
        /// Writes are discarded; the value, both limits and the increment stay fixed at 0, 0, 0 and
        /// null whatever is set.
        /// </summary>
        public void SetValue(double value) { }
        public double GetValue() => 0;
        public double GetMaximum() => 0;
        public double GetMinimum() => 0;
        public double? GetIncrement() => null;
    }

    internal class FakeEnumParameter : FakeParameter, IEnumParameter
    {
        public FakeEnumParameter(string name, string visibility = "Beginner") : base(name, visibility) { }
        /// <summary>
        /// Rejects every value and lists none, so enumerating this parameter yields nothing.
        /// </summary>
        public bool CanSetValue(string value) => false;
        public void SetValue(string value) { }
        public IEnumerable<string> GetAllValues() => Enumerable.Empty<string>();
        public string GetValue() => null;
        public IAdvancedParameterAccess GetAdvancedValueProperties(string value) => null;
        public IEnumerator<string> GetEnumerator() => GetAllValues().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class FakeCamera : ICamera, IParameterCollection
    {
        private readonly Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
        private readonly Dictionary<string, string[]> relations = new Dictionary<string, string[]>();

        /// <summary>
        /// A parameter with the same Name replaces the earlier one. A relation is recorded only
        /// when related names are given, Category by default; the method returns this so calls can
        /// be chained.
        /// </summary>
        public FakeCamera Add(IParameter parameter, ParameterRelation relation = ParameterRelation.Category, params string[] related)
        {
            parameters[parameter.Name] = parameter;
            if (related.Length > 0)
                Relate(parameter.Name, relation, related);
            return this;
        }

        public FakeCamera Relate(string name, ParameterRelation relation, params string[] related)
        {
            // The key joins the relation's enum name and the full name, so relating "Gain" by
            // Category stores "Category:@CameraDevice/Gain" and replaces any earlier list under
            // that key. A name not added first makes the dictionary indexer throw
            // KeyNotFoundException.
            relations[relation + ":" + parameters[name].FullName] = related;
            return this;
        }

        /// <summary>
        /// The name is used as given, so it must be a full name to match a stored key;
        /// filterInternalParameters is ignored, and an unknown key gives an empty sequence.
        /// </summary>
        public IEnumerable<string> GetParameterRelation(string name, ParameterRelation relation, bool filterInternalParameters)
            => relations.TryGetValue(relation + ":" + name, out var related) ? related : Enumerable.Empty<string>();

        /// <summary>
        /// An unknown name gives null rather than an exception.
        /// </summary>
        public IParameter this[string name] => parameters.TryGetValue(name, out var parameter) ? parameter : null;
        /// <summary>
        /// The as casts give null when the stored parameter has another type, for example a
        /// FakeFloatParameter asked for through an EnumName.
        /// </summary>
        public IBooleanParameter this[BooleanName name] => this[name.Name] as IBooleanParameter;
        public IStringParameter this[StringName name] => this[name.Name] as IStringParameter;
        public ICommandParameter this[CommandName name] => this[name.Name] as ICommandParameter;
        public IEnumParameter this[EnumName name] => this[name.Name] as IEnumParameter;
        public IFloatParameter this[FloatName name] => this[name.Name] as IFloatParameter;
        public IIntegerParameter this[IntegerName name] => this[name.Name] as IIntegerParameter;
        public bool Contains(string name) => parameters.ContainsKey(name);
        /// <summary>
        /// True only when the name maps to a float parameter, whereas Contains(string) is true for
        /// a parameter of any type.
        /// </summary>
        public bool Contains(FloatName name) => this[name] != null;
        public void Poll(long elapsedTime) { }
        public IEnumerator<IParameter> GetEnumerator() => parameters.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Null until a test sets it.
        /// </summary>
        public ICameraInfo CameraInfo { get; set; }
        public IParameterCollection Parameters => this;
        /// <summary>
        /// There is no stream grabber; the camera always reports itself connected and open, and
        /// Open succeeds without doing anything.
        /// </summary>
        public IStreamGrabber StreamGrabber => null;
        public bool IsConnected => true;
        public bool IsOpen => true;
        public event EventHandler<EventArgs> ConnectionLost { add { } remove { } }
        public event EventHandler<EventArgs> CameraClosed { add { } remove { } }
        public event EventHandler<EventArgs> CameraOpened { add { } remove { } }
        public bool Open(int timeoutMs, TimeoutHandling timeoutHandling) => true;
        public ICamera Open() => this;
        public void Close() { }
        public void Dispose() { }
    }

    internal class FakeCameraInfo : Dictionary<string, string>, ICameraInfo
    {
        /// <summary>
        /// A missing key returns the given default.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue) => TryGetValue(key, out var value) ? value : defaultValue;
    }
}
