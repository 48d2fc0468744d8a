/*
 * Placeholder parameter that carries only a type, an optional name and a value representation. It
 * reports itself empty, neither readable nor writable, with no full name and no advanced access,
 * and ignores every attempt to set a value. Both events start with a no-op handler, so raising
 * them never needs a null check.
 */
using System;
using Basler.Pylon.Controls.Common.ParameterPropertyEnums;

namespace Basler.Pylon.Controls.Common.Parameters
{
    public class EmptyParameter : IEmptyParameter, IParameter
    {
        private readonly ParameterType nodeType;
        private readonly ParameterValueRepresentation valueRepresentation;

        #region Event handlers

        /// <summary>
        /// Occurs if the parameter was changed.
        /// </summary>
        public event EventHandler<ParameterChangedEventArgs> ParameterChanged = (s, e) => { };

        /// <summary>
        /// Occurs if the value of the parameter was changed.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged = (s, e) => { };

        #endregion

        #region Constructors

        public EmptyParameter(ParameterType nodeType)
        {
            this.nodeType = nodeType;
            this.valueRepresentation = ParameterValueRepresentation.Undefined;
        }

        public EmptyParameter(ParameterType nodeType, string name) : this(nodeType)
        {
            this.Name = name;
        }

        public EmptyParameter(ParameterType nodeType, string name, ParameterValueRepresentation valueRepresentation)
            : this(nodeType, name)
        {
            // Chained constructors run in order, so the one-argument constructor first sets
            // Undefined and only then is the representation replaced here.
            this.valueRepresentation = valueRepresentation;
        }

        #endregion

        #region IEmptyPatameter Members

        public ParameterType ParameterType
        {
            get { return nodeType; }
        }

        public ParameterValueRepresentation ValueRepresentation
        {
            get { return valueRepresentation; }
        }

        public IAdvancedParameterAccess Advanced
        {
            get { return null; }
        }

        public bool IsEmpty
        {
            get { return true; }
        }

        public bool IsReadable
        {
            get { return false; }
        }

        public string FullName
        {
            get { return string.Empty; }
        }

        public bool IsWritable
        {
            get { return false; }
        }

        public string Name { get; set; }

        public void ParseAndSetValue(string val)
        {
            //Do nothing
        }

        /// <summary>
        /// Returns Name, which stays null when the one-argument constructor was used.
        /// </summary>
        public string ToString(IFormatProvider formatProvider)
        {
            return Name;
        }

        /// <summary>
        /// Always false, signalling that no value was parsed or stored.
        /// </summary>
        public bool TryParseAndSetValue(string val)
        {
            return false;
        }

        #endregion
    }
}
