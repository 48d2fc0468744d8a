using System.Collections.Generic;
using System.Linq;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Model class for an Enumeration parameter.
    /// </summary>
    public class EnumParameterModel : BaseParameterModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumParameterModel"/> class.
        /// </summary>
        /// <param name="parameter">The decorated parameter object.</param>
        public EnumParameterModel(IEnumParameter parameter)
            : base(parameter)
        {
        }

        #region public properties

        /// <summary>
        /// Gets a list of all entry values
        /// </summary>
        public IEnumerable<string> Entries
        {
            // Every access asks the parameter again, so each read reflects the device's current
            // entry list.
            get { return Parameter.GetAllValues(); }
        }

        /// <summary>
        /// Gets or sets the parameters current value.
        /// </summary>
        public string Value
        {
            get
            {
                if (!Parameter.IsReadable)
                {
                    return null;
                }

                return Parameter.GetValue();
            }

            // The scope guard keeps a change notification raised while setting the value from
            // setting it again recursively.
            set { noSetValueRecursion.ExecuteInScope(SetValue, value); }
        }

        private void SetValue(string value)
        {
            if (IsEditable && value != null)
            {
                // TrySetValue lets an invalid entry be refused without throwing.
                Parameter.TrySetValue(value);
            }
            // in any case: Force the property changed event
            OnPropertyChanged("SetValue");
        }

        /// <summary>
        /// Gets a value indicating whether the parameter has more than one entry.
        /// </summary>
        public bool HasMoreThanOneEntry
        {
            // Take(2) stops after two items, so a long entry list is not fully counted.
            get { return Entries.Take(2).Count() > 1; }
        }

        /// <summary>
        /// Returns the enum entry display name
        /// </summary>
        /// <param name="enumEntryName">Name of the enum entry.</param>
        /// <returns></returns>
        public string GetEnumEntryDisplayName(string enumEntryName)
        {
            if (Parameter != null)
            {
                IAdvancedParameterAccess props = Parameter.GetAdvancedValueProperties(enumEntryName);
                if (props != null)
                {
                    // When no display name is given, the raw entry name is returned.
                    return props.GetPropertyOrDefault(AdvancedParameterAccessKey.DisplayName, enumEntryName);
                }
            }

            return enumEntryName;
        }

        #endregion

        #region private methods and properties

        /// <summary>
        /// Gets the decorated Parameter.
        /// </summary>
        private IEnumParameter Parameter
        {
            get { return (IEnumParameter)base.Parameter; }
        }

        #endregion

        private readonly Common.NoRecursionScope noSetValueRecursion = new Common.NoRecursionScope();
    }
}
