/*
 * Wraps a string camera parameter for data binding, exposing its value and maximum length guarded
 * by the base model's IsReadable and IsEditable flags.
 */
using System.Windows;
using System.Windows.Input;

namespace Basler.Pylon.Controls.WPF
{
    public class StringParameterModel : BaseParameterModel
    {
        public StringParameterModel(IStringParameter parameter)
            : base(parameter)
        {
            // The command is typed to StringParameterControl, so each model gets its own instance.
            this.LostFocusValueCommand = new LostFocusValueCommand<StringParameterControl>();
        }

		public ICommand LostFocusValueCommand { get; set; }

        public string Value
        {
            get
            {
                // A parameter that is not readable reads as an empty string instead of being
                // queried.
                if (!this.IsReadable)
                {
                    return string.Empty;
                }
                return ((IStringParameter) this.parameter).GetValue();
            }
            set
            {
                if (this.IsEditable)
                {
                    ((IStringParameter)this.parameter).SetValue(value);
                }
                // Raised even when the write is skipped, so bound controls re-read the value and
                // revert to the stored one.
                OnPropertyChanged("Value");
            }
        }

        public int MaxTextLength
        {
            get
            {
                // Stays 0 when the parameter is not readable.
                int result = 0;
                if (this.IsReadable)
                {
                    result = ((IStringParameter)this.parameter).GetMaxLength();
                }
                return result;
            }
        }
    }
}
