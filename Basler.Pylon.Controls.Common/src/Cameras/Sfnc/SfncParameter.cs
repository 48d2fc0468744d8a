using System;
using System.Xml.Linq;
using Basler.Pylon;

namespace Basler.Pylon.Controls.Common.Cameras.Sfnc
{
    /// <summary>
    /// Placeholder parameter built from XML; it is neither readable nor writable and never raises
    /// its events.
    /// </summary>
    class SfncParameter : IParameter
    {
        private readonly XElement element;
        private readonly string nodeMapName;
        private readonly IAdvancedParameterAccess advanced;

        /// <summary>
        /// ParameterChanged is raised after the parameter value has been changed.
        /// </summary>
        public event EventHandler<ParameterChangedEventArgs> ParameterChanged = delegate { };

        /// <summary>
        /// ParameterValueChanged is raised after the parameter value has been changed.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged = delegate { };

        /// <summary>
        /// The name comes from the element's Name attribute, so a missing attribute throws when
        /// Name is read.
        /// </summary>
        public SfncParameter(XElement element, string nodeMapName)
        {
            this.element = element;
            this.nodeMapName = nodeMapName;
            this.advanced = new SfncAdvancedParameterAccess(element);
        }

        public IAdvancedParameterAccess Advanced
        {
            get
            {
                return advanced;
            }
        }

        /// <summary>
        /// Returns true when the parameter is of EmptyParameter type
        /// </summary>
        public bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a full qualified parameter name
        /// e.g. -Root/Baslerace/DeviceCalibration/DeviceCapabilityBlackLevelClampingValue
        /// </summary>
        public string FullName
        {
            // Example: nodeMapName "Root/Cat" with Name "Gain" gives "Root/Cat/Gain".
            get { return nodeMapName + "/" + Name; }
        }

        /// <summary>
        /// Gets a local parameter name
        /// e.g. DeviceCapabilityBlackLevelClampingValue 
        /// </summary>
        public string Name
        {
            get { return element.Attribute("Name").Value; }
        }

        /// <summary>
        /// Gets an indication whether or not the original value of this parameter can be read.
        /// </summary>
        public bool IsReadable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets an indication whether or not a new value can be set for this parameter.
        /// </summary>
        public bool IsWritable
        {
            get { return false; }
        }

        /// <summary>
        /// Parses a new value and assigns it to this parameter.
        /// </summary>
        public void ParseAndSetValue(string val)
        {
        }

        /// <summary>
        /// Converts the value of this instance to its equivalent string representation by using the specified culture-specific format information.
        /// </summary>
        public string ToString(IFormatProvider value)
        {
            // Returns the name, since no value is available.
            return Name;
        }

        /// <summary>
        /// Parses a string and converts it into a new value that is then assigned to this parameter.
        /// </summary>
        public bool TryParseAndSetValue(string val)
        {
            // Always fails without changing anything.
            return false;
        }
    }
}
