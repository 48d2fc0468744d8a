using System.Collections.Generic;
using System.Windows.Input;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Represants an empty parameter control.
    /// </summary>
    public class EmptyParameterModel : BaseParameterModel
    {
        /// <summary>
        /// The list is always empty, so bound item lists show nothing.
        /// </summary>
        private readonly IEnumerable<string> entries;

        private ICommand smallIncrementCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyParameterModel"/> class.
        /// </summary>
        /// <param name="parameter">The decorated parameter object.</param>
        public EmptyParameterModel(IParameter parameter)
            : base(parameter)
        {
            // The commands are created even though the model cannot be edited, so templates that
            // bind to them still find non-null commands.
            entries = new List<string>();

            smallIncrementCommand = new SmallIncrementCommand();
            SmallDecrementCommand = new SmallDecrementCommand();
            LostFocusValueCommand = new LostFocusValueCommand<BaseParameterControl>();         
        }

        #region public properties

        /// <summary>
        /// Gets the SmallIncrementCommand.
        /// </summary>
        public ICommand SmallIncrementCommand
        {
            get { return smallIncrementCommand; }
            private set { smallIncrementCommand = value; }
        }

        /// <summary>
        /// Gets the SmallDecrementCommand command.
        /// </summary>
        public ICommand SmallDecrementCommand { get; private set; }

        /// <summary>
        /// Gets the LostFocusValueCommand command.
        /// </summary>
        public ICommand LostFocusValueCommand { get; private set; }

        /// <summary>
        /// Gets a bool value that indicates whether the control is editable
        /// </summary>
        public bool IsEditable
        {
            // A placeholder is never editable, which blocks every command handler that checks
            // IsEditable.
            get { return false; }
        }

        /// <summary>
        /// Gets the representation of the parameter
        /// </summary>
        public ParameterPropertyEnums.ParameterValueRepresentation Representation
        {
            get
            {
                if (Parameter != null)
                {
                    return Parameter.GetParameterValueRepresentation();
                }

                // With no parameter the representation is Unknown.
                return ParameterPropertyEnums.ParameterValueRepresentation.Unknown;
            }
        }
        #endregion

        #region EnumParameter specific properties and methods

        public int Value
        {
            get { return 0; }
            set {}
        }

        public string ValueAsString
        {
            get { return string.Empty; }
            set {}
        }

        #endregion

        #region IntegerParameter specific methods and properties

        /// <summary>
        /// Gets the minumm value.
        /// </summary>
        public long MinValue
        {
            // Range 0 to 1 with step 1 gives range bindings a valid, non-empty span.
            get { return 0; }
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public long MaxValue
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the small Increment.
        /// </summary>
        public long SmallIncrementStep
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the large Increment.
        /// </summary>
        public long LargeIncrementStep
        {
            get { return 1; }
        }
        #endregion

        #region EnumParameter specific properties and methods

        /// <summary>
        /// Gets a value indicating whether the parameter has more than one entry.
        /// </summary>
        public bool HasMoreThanOneEntry
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a list of all entry values
        /// </summary>
        public IEnumerable<string> Entries
        {
            get { return entries; }
        }

        /// <summary>
        /// Gets the maximum text length of the entries.
        /// </summary>
        public int MaxTextLength
        {
            // With no entries the maximum text length is zero.
            get { return 0;}
        }
        #endregion

        /// <summary>
        /// Gets the enum entry display name.
        /// </summary>
        /// <param name="enumEntryName">Name of the enum entry.</param>
        /// <returns></returns>
        public string GetEnumEntryDisplayName(string enumEntryName)
        {
            return string.Empty;
        }
    }
}
