/*
 * Adapts an IFloatParameter for data binding. Value, MinValue and MaxValue read through the
 * parameter and return 0.0 when it is not readable. Writes to Value happen only when the parameter
 * is editable and are clamped to [MinValue, MaxValue]. Both Value and ValueAsString raise change
 * notifications after every assignment, so bound views re-read the real value even when a write
 * was rejected. The increment and decrement methods all route through the Value setter. They use a
 * small step of one thousandth of the range and a large step of one tenth.
 */
using System;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    
    public class FloatParameterModel : BaseParameterModel, INumericParameter
    {
        public FloatParameterModel(IFloatParameter parameter)
            : base(parameter)
        {
            // The commands are created per model. The lost-focus command is typed to
            // FloatParameterControl.
            SmallIncrementCommand = new SmallIncrementCommand();
            SmallDecrementCommand = new SmallDecrementCommand();
            LostFocusValueCommand = new LostFocusValueCommand<FloatParameterControl>();
            // Computed once here. If the range changes later, or the parameter was unreadable at
            // construction (giving 0), the step keeps this first value.
            SmallIncrementStep = GetSmallIncrementStep();
        }

        public ICommand SmallIncrementCommand { get; set; }
        public ICommand SmallDecrementCommand { get; set; }
        public ICommand LostFocusValueCommand { get; set; }

        /// <summary>
        /// Nullable, so null means the control has not supplied a precision. It is set by
        /// FloatParameterControl and GenericParameterControl when they build the model.
        /// </summary>
        public int? DisplayPrecision { get; set; }

        public double Value
        {
            get
            {
                if (!IsReadable)
                {
                    return 0.0;
                }
                return ((IFloatParameter) parameter).GetValue();
            }
            // The notifications below are raised even when nothing was written, so a text box
            // showing a rejected edit snaps back to the parameter's value.
            set
            {
                if (IsEditable)
                {
                    // For example, with a range of 10 to 100, writing 150 stores 100 and writing 5
                    // stores 10.
                    double coercedValue = Coerce(value, MinValue, MaxValue);
                    ((IFloatParameter) parameter).SetValue(coercedValue);
                }

                OnPropertyChanged("Value");
                OnPropertyChanged("ValueAsString");
            }
        }

        public string ValueAsString
        {
            get
            {
                // A parameter that is NotAvailable shows an empty box. One that is merely
                // unreadable shows "0", because Value falls back to 0.0.
                if (parameter.GetAccessMode() == ParameterPropertyEnums.ParameterAccessMode.NotAvailable)
                {
                    return string.Empty;
                }
                return Value.ToString();
            }
            set
            {
                // Blank or unparseable text leaves the value unchanged. The notification makes the
                // view redisplay the current value instead of the bad text.
                if (string.IsNullOrWhiteSpace(value))
                {
                    OnPropertyChanged("ValueAsString");
                    return;
                }
                double result;
                // double.TryParse uses the current culture, so the decimal separator follows the
                // user's locale.
                if (!double.TryParse(value, out result))
                {
                    OnPropertyChanged("ValueAsString");
                    return;
                }
                Value = result;
                OnPropertyChanged("ValueAsString");
            }
        }


        public double MinValue
        {
            get
            {
                if (!IsReadable)
                {
                    return 0.0;
                }
                return ((IFloatParameter) parameter).GetMinimum();
            }
        }

        public double MaxValue
        {
            get
            {
                if (!IsReadable)
                {
                    return 0.0;
                }
                return ((IFloatParameter) parameter).GetMaximum();
            }
        }

        public double SmallIncrementStep { get; private set; }

        public double LargeIncrementStep
        {
            get
            {
                // Recomputed on each read. For example, a range of 0 to 50 gives a step of 5.
                double step = (MaxValue - MinValue) / 10; 
                return step;
            }
        }

        public void SmallIncrement()
        {
            // Clamped to MaxValue here, and the Value setter clamps again against the bounds.
            double value = Value + SmallIncrementStep;
            Value = Math.Min(value, MaxValue);
        }

        public void LargeIncrement()
        {
            double value = Value + LargeIncrementStep;
            Value = Math.Min(value, MaxValue);
        }

        public void SmallDecrement()
        {
            double value = Value - SmallIncrementStep;
            Value = Math.Max(value, MinValue);
        }

        public void LargeDecrement()
        {
            double value = Value - LargeIncrementStep;
            Value = Math.Max(value, MinValue);
        }

        public void SetMin()
        {
            Value = MinValue;
        }

        public void SetMax()
        {
            Value = MaxValue;
        }

        public ParameterPropertyEnums.ParameterValueRepresentation Representation
        {
            get { return parameter.GetParameterValueRepresentation(); }
        }

        private double GetSmallIncrementStep()
        {
            // For example, a range of 0 to 1000 gives a small step of 1.
            double step = (MaxValue - MinValue)/ 1000;
            return step;
        }

        private double Coerce(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }

            if(value > max)
            {
                return max;
            }
            return value;
        }
    }
}
