// Stand-in for Catel's data layer (Catel.Data): observable objects and models whose registered
// properties live in a property bag with change notification, dirty tracking and saving.
namespace Catel.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    public class AdvancedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public AdvancedPropertyChangedEventArgs(object sender, string propertyName, object oldValue, object newValue)
            : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Describes one registered property: its name, type, default value and change handler.
    /// </summary>
    public class PropertyData
    {
        internal PropertyData(string name, Type type, object defaultValue, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler,
            bool includeInSerialization = true, Func<object> createDefaultValue = null)
        {
            Name = name;
            Type = type;
            DefaultValue = defaultValue;
            PropertyChangedEventHandler = propertyChangedEventHandler;
            IncludeInSerialization = includeInSerialization;
            CreateDefaultValue = createDefaultValue;
        }

        public bool IncludeInSerialization { get; private set; }

        /// <summary>
        /// Makes a default value per model (a new collection each); null when the default is shared.
        /// </summary>
        internal Func<object> CreateDefaultValue { get; private set; }

        public TValue GetDefaultValue<TValue>()
        {
            return (TValue)GetDefaultValue();
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public object DefaultValue { get; private set; }
        public EventHandler<AdvancedPropertyChangedEventArgs> PropertyChangedEventHandler { get; private set; }

        internal object GetDefaultValue()
        {
            if (DefaultValue == null && Type.IsValueType)
            {
                return Activator.CreateInstance(Type);
            }

            return DefaultValue;
        }
    }

    public enum SerializationMode
    {
        Binary,
        Xml
    }

    [Serializable]
    public class ObservableObject : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// An empty name tells listeners that every property changed.
        /// </summary>
        protected void RaisePropertyChanged(object sender, string propertyName)
        {
            RaisePropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> propertyExpression)
        {
            RaisePropertyChanged(((System.Linq.Expressions.MemberExpression)propertyExpression.Body).Member.Name);
        }

        protected virtual void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }

    /// <summary>
    /// A model whose values are kept per registered property; setting a new value marks the model
    /// dirty, calls the property's handler and raises PropertyChanged.
    /// </summary>
    [Serializable]
    public abstract class ModelBase : ObservableObject, ISerializable
    {
        [NonSerialized]
        private Dictionary<string, object> values = new Dictionary<string, object>();

        private bool isDirty;

        protected ModelBase()
        {
        }

        protected ModelBase(SerializationInfo info, StreamingContext context)
        {
            var included = ModelSerializer.GetIncludedProperties(GetType());
            foreach (var entry in info)
            {
                var value = ConvertedValue.Read(entry.Value);
                var property = Array.Find(included, x => x.Name == entry.Name);
                if (property != null)
                {
                    property.SetValue(this, value, null);
                }
                else
                {
                    values[entry.Name] = value;
                }
            }
        }

        [XmlIgnore]
        public bool IsDirty
        {
            get { return isDirty; }
            protected set
            {
                if (isDirty != value)
                {
                    isDirty = value;
                    RaisePropertyChanged("IsDirty");
                }
            }
        }

        /// <summary>
        /// In this stub, includeInBackup and setParent are ignored (here and in the other generic
        /// overload), unlike Catel, which uses them to keep a property out of edit backups and to
        /// set a model value's parent.
        /// </summary>
        protected static PropertyData RegisterProperty(string name, Type type, object defaultValue = null,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true,
            bool includeInBackup = true, bool setParent = true)
        {
            return new PropertyData(name, type, defaultValue, propertyChangedEventHandler, includeInSerialization);
        }

        /// <summary>
        /// A change handler without a default value, so that a method group given third is taken
        /// as the handler.
        /// </summary>
        protected static PropertyData RegisterProperty(string name, Type type, EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler)
        {
            return new PropertyData(name, type, null, propertyChangedEventHandler);
        }

        protected static PropertyData RegisterProperty<TValue>(string name, Type type, TValue defaultValue,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true,
            bool includeInBackup = true, bool setParent = true)
        {
            return new PropertyData(name, type, defaultValue, propertyChangedEventHandler, includeInSerialization);
        }

        /// <summary>
        /// Each model gets its own default value from createDefaultValue, made on first read.
        /// </summary>
        protected static PropertyData RegisterProperty<TValue>(string name, Type type, Func<TValue> createDefaultValue,
            EventHandler<AdvancedPropertyChangedEventArgs> propertyChangedEventHandler = null, bool includeInSerialization = true,
            bool includeInBackup = true, bool setParent = true)
        {
            return new PropertyData(name, type, null, propertyChangedEventHandler, includeInSerialization, () => createDefaultValue());
        }

        /// <summary>
        /// The stored values by property name, for the serializer.
        /// </summary>
        internal Dictionary<string, object> StoredValues
        {
            get { return values; }
        }

        protected TValue GetValue<TValue>(PropertyData property)
        {
            return (TValue)GetValue(property);
        }

        protected object GetValue(PropertyData property)
        {
            lock (values)
            {
                object value;
                if (!values.TryGetValue(property.Name, out value) && property.CreateDefaultValue != null)
                {
                    value = values[property.Name] = property.CreateDefaultValue();
                    return value;
                }

                return values.TryGetValue(property.Name, out value) ? value : property.GetDefaultValue();
            }
        }

        protected void SetValue(PropertyData property, object value)
        {
            object oldValue;
            lock (values)
            {
                oldValue = GetValue(property);
                if (Equals(oldValue, value))
                {
                    return;
                }

                values[property.Name] = value;
            }

            IsDirty = true;
            var e = new AdvancedPropertyChangedEventArgs(this, property.Name, oldValue, value);
            if (property.PropertyChangedEventHandler != null)
            {
                property.PropertyChangedEventHandler(this, e);
            }

            RaisePropertyChanged(this, e);
        }

        /// <summary>
        /// True when ValidateFields reports an error.
        /// </summary>
        [XmlIgnore]
        public bool HasErrors
        {
            // Only field validation counts in this stub, unlike Catel, whose HasErrors also counts
            // business-rule errors.
            get
            {
                var results = new List<IFieldValidationResult>();
                ValidateFields(results);
                return results.Exists(x => x.ValidationResultType == ValidationResultType.Error);
            }
        }

        protected virtual void ValidateFields(List<IFieldValidationResult> validationResults)
        {
        }

        /// <summary>
        /// Writes what ModelSerializer writes: the stored values and the properties marked
        /// IncludeInSerialization, which the deserializing constructor sets back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            lock (values)
            {
                foreach (var pair in values)
                {
                    info.AddValue(pair.Key, ConvertedValue.Write(pair.Value));
                }
            }

            foreach (var property in ModelSerializer.GetIncludedProperties(GetType()))
            {
                info.AddValue(property.Name, ConvertedValue.Write(property.GetValue(this, null)));
            }
        }

        /// <summary>
        /// A value that the BinaryFormatter cannot write (Color, FontFamily, FontWeight) travels as
        /// its type converter's text, as ModelSerializer writes it, and is read back through the
        /// same converter. The type goes by name: a Type member is not yet resolved when the
        /// deserializing constructor reads it.
        /// </summary>
        [Serializable]
        private sealed class ConvertedValue
        {
            private string typeName;
            private string text;

            public static object Write(object value)
            {
                if (value == null || value.GetType().IsSerializable)
                {
                    return value;
                }

                var converter = TypeDescriptor.GetConverter(value);
                if (!converter.CanConvertTo(typeof(string)) || !converter.CanConvertFrom(typeof(string)))
                {
                    return value;
                }

                return new ConvertedValue { typeName = value.GetType().AssemblyQualifiedName, text = converter.ConvertToInvariantString(value) };
            }

            public static object Read(object value)
            {
                var converted = value as ConvertedValue;
                return converted == null ? value : TypeDescriptor.GetConverter(Type.GetType(converted.typeName, true)).ConvertFromInvariantString(converted.text);
            }
        }

        /// <summary>
        /// The mode is ignored in this stub, unlike Catel, which reads binary or XML as the mode
        /// says.
        /// </summary>
        public static T Load<T>(Stream stream, SerializationMode mode)
        {
            return (T)ModelSerializer.Load(stream);
        }
    }

    [Serializable]
    public abstract class SavableModelBase<T> : ModelBase
        where T : class
    {
        protected SavableModelBase()
        {
        }

        protected SavableModelBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The mode is ignored here too, unlike Catel, which writes binary or XML as the mode says.
        /// </summary>
        public void Save(Stream stream, SerializationMode mode)
        {
            ModelSerializer.Save(this, stream);
            IsDirty = false;
        }

        public static T Load(Stream stream, SerializationMode mode)
        {
            return Load<T>(stream, mode);
        }
    }
}
