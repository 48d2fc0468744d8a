using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Internal;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Model data for the DocumentationControl.
    /// </summary>
    public class DocumentationModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentationModel"/> class.
        /// </summary>
        public DocumentationModel(IParameter parameter)
        {
            this.parameter = parameter;
        }

        /// <summary>
        /// Gets the maximum value. Null if the parameter is not of type integer or float.
        /// </summary>
        public double? Max
        {
            get
            {
                if ((parameter != null) && (parameter.IsReadable))
                {
                    // Only Integer and Float types have limits; every other type returns null, as
                    // does an unreadable parameter.
                    switch (Type)
                    {
                        case ParameterPropertyEnums.ParameterType.Integer:
                            // The integer limit is widened to double, so very large long values
                            // can lose precision.
                            return ((IIntegerParameter)parameter).GetMaximum();
                        case ParameterPropertyEnums.ParameterType.Float:
                            return ((IFloatParameter)parameter).GetMaximum();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the minimum value. Null if the parameter is not of type integer or float.
        /// </summary>
        public double? Min
        {
            get
            {
                if ((parameter != null) && (parameter.IsReadable))
                {
                    switch (Type)
                    {
                        case ParameterPropertyEnums.ParameterType.Integer:
                            return ((IIntegerParameter)parameter).GetMinimum();
                        case ParameterPropertyEnums.ParameterType.Float:
                            return ((IFloatParameter)parameter).GetMinimum();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the increment value. Null if the parameter is not of type integer or float.
        /// </summary>
        public double? Increment
        {
            get
            {
                if ((parameter != null) && (parameter.IsReadable))
                {
                    switch (Type)
                    {
                        case ParameterPropertyEnums.ParameterType.Integer:
                            return ((IIntegerParameter)parameter).GetIncrement();
                        case ParameterPropertyEnums.ParameterType.Float:
                            IFloatParameter fp = ((IFloatParameter)parameter);
                            return fp.GetIncrement();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the description of the parameter.
        /// </summary>
        public string Description
        {
            get
            {
                if ((parameter != null) &&
                     (parameter.Advanced != null) &&
                     (parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.Description)))
                {
                    // The description comes from the advanced properties; when it is absent the
                    // result is empty, never null.
                    return parameter.Advanced.GetProperty(AdvancedParameterAccessKey.Description);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the type of the parameter.
        /// </summary>
        public ParameterPropertyEnums.ParameterType Type
        {
            get
            {
                if (parameter != null)
                {
                    // A missing parameter is reported as Unknown, which makes Min, Max and
                    // Increment null.
                    return parameter.GetParameterType();
                }

                return ParameterPropertyEnums.ParameterType.Unknown;
            }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get
            {
                // Unlike the other getters this one does not check parameter for null.
                if (parameter.Advanced != null &&
                    parameter.Advanced.ContainsProperty(AdvancedParameterAccessKey.DisplayName))
                {
                    string pn = parameter.Advanced.GetProperty(AdvancedParameterAccessKey.DisplayName);
                    // An empty display name falls back to the plain parameter name.
                    if (!string.IsNullOrEmpty(pn))
                    {
                        return pn;
                    }
                    else
                    {
                        return parameter.Name;
                    }
                }
                else
                {
                    return parameter.Name;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void OnParameterChanged(object sender, EventArgs e)
        {
            // An empty property name tells bindings that every property may have changed.
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void Dispose(bool disposing)
        {
 
        }

        /// <summary>
        /// This event fires when any property value will change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The underlaying IParameter object.
        /// </summary>
        protected readonly IParameter parameter;
    }
}
