/*
 * Adapts an IIntegerParameter for data binding. Value, MinValue, MaxValue and the small step all
 * read through the parameter and return 0 when it is not readable. Writes happen only when the
 * parameter is editable. They are clamped to the range and otherwise snapped to the increment grid
 * anchored at MinValue. The step methods and Toggle all assign through the Value setter. That
 * setter raises notifications for Value and ValueAsString after every assignment, whether or not
 * anything was written.
 */
using System;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Helpers;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    public class IntegerParameterModel: BaseParameterModel, INumericParameter
    {
        public IntegerParameterModel(IIntegerParameter parameter)
            : base(parameter)
        {
            SmallIncrementCommand = new SmallIncrementCommand();
            SmallDecrementCommand = new SmallDecrementCommand();
            // The lost-focus command is typed to IntegerParameterControl.
            LostFocusValueCommand = new LostFocusValueCommand<IntegerParameterControl>();
        }

        #region Commands
        public ICommand SmallIncrementCommand { get; private set; }
        public ICommand SmallDecrementCommand { get; private set; }
        public ICommand LostFocusValueCommand { get; private set; }
        #endregion

        #region Value

        public long Value
        {
            get
            {
                if(!IsReadable)
                {
                    return 0L;
                }
                return ((IIntegerParameter)parameter).GetValue();
            }
            set
            {
                if (IsEditable)
                {
                    // The parameter's own increment is the snapping grid, so the value sent to the
                    // device stays on its allowed steps.
                    long coercedValue = Coerce(value, MinValue, MaxValue, SmallIncrementStep);
                    ((IIntegerParameter) parameter).SetValue(coercedValue);
                }

                // Raised even when the parameter is not editable, so a rejected edit reverts in
                // the view.
                OnPropertyChanged("Value");
                OnPropertyChanged("ValueAsString");
            }
        }
        #endregion

        public string ValueAsString
        {
            get {
                if (parameter.GetAccessMode() == ParameterPropertyEnums.ParameterAccessMode.NotAvailable)
                {
                    return string.Empty;
                }
                return Value.ToString();
            }
            set 
            {
                // Blank text is ignored. The notification restores the displayed value.
                if (string.IsNullOrWhiteSpace(value))
                {
                    OnPropertyChanged("ValueAsString");
                    return;
                }
                long result;
                // Text with a fractional part, such as "3.5", fails long.TryParse and is rejected
                // rather than rounded.
                if (!long.TryParse(value, out result))
                {
                    OnPropertyChanged("ValueAsString");
                    return;
                }
                Value = result;
                OnPropertyChanged("ValueAsString");
            }
        }

        public long MinValue
        {
            get
            {
                if(!IsReadable)
                {
                    return 0L;
                }
                return ((IIntegerParameter)parameter).GetMinimum();
            }
        }

        public long MaxValue
        {
            get
            {
                if(!IsReadable)
                {
                    return 0L;
                }
                return ((IIntegerParameter)parameter).GetMaximum();
            }
        }
        /// <summary>
        /// Read from the parameter on each access, unlike the float model, which caches its step.
        /// </summary>
        public long SmallIncrementStep
        {
            get
            {
                if(!IsReadable)
                {
                    return 0L;
                }
                return ((IIntegerParameter)parameter).GetIncrement();
            }
        }

        public long LargeIncrementStep
        {
            get
            {
                // One tenth of the range, rounded up. For example, a range of 0 to 95 gives 9.5,
                // which rounds up to 10.
                long step = (long)Math.Ceiling((MaxValue - MinValue) / 10.0); 
                return step;
            }
        }

        #region Commands

        public void SmallIncrement()
        {
            // Adds the step only while the sum stays below the maximum. Otherwise the value jumps
            // to MaxValue. For example, at 90 with step 16 and maximum 100, it sets 100. The
            // result still passes through Coerce in the setter.
            if (Value + SmallIncrementStep < MaxValue)
            {
                Value += SmallIncrementStep;
            }
            else
            {
                Value = MaxValue;
            }
        }

        public void LargeIncrement()
        {
            if (Value + LargeIncrementStep < MaxValue)
            {
                Value += LargeIncrementStep;
            }
            else
            {
                Value = MaxValue;
            }
        }

        public void SmallDecrement()
        {
            // The mirror of SmallIncrement: subtracts while staying above the minimum, otherwise
            // sets MinValue.
            if (Value - SmallIncrementStep > MinValue)
            {
                Value -= SmallIncrementStep;
            }
            else
            {
                Value = MinValue;
            }
        }

        public void LargeDecrement()
        {
            if (Value - LargeIncrementStep > MinValue)
            {
                Value -= LargeIncrementStep;
            }
            else
            {
                Value = MinValue;
            }
        }

        public void SetMin()
        {
            Value = MinValue;
        }

        public void SetMax()
        {
            Value = MaxValue;
        }
        /// <summary>
        /// Acts only when the representation is Boolean. 0 becomes 1, and any other value, such as
        /// 5, becomes 0. For other representations it does nothing.
        /// </summary>
        public void Toggle()
        {
            if (Representation == ParameterPropertyEnums.ParameterValueRepresentation.Boolean)
            {
                Value = Value == 0 ? 1 : 0;
            }
        }
        #endregion

        public ParameterPropertyEnums.ParameterValueRepresentation Representation
        {
            get { return parameter.GetParameterValueRepresentation(); }
        }
        /// <summary>
        /// Values below min become min and values above max become max. In-range values are snapped
        /// relative to min, not zero. For example, with min 2 and value 11, the offset 9 is passed
        /// to RoundDown with the step and the result is added back to 2.
        /// </summary>
        private long Coerce(long value, long min, long max, long smallIncrementStep)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }

            long coercedValue = min + MathExtentions.RoundDown(value - min, smallIncrementStep);
            return coercedValue;
        }
    }
}
