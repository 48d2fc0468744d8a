using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// A parameter control for a parameter of type Enum.
    /// </summary>
    [System.Windows.StyleTypedProperty(Property="ComboBoxStyle", StyleTargetType = typeof(System.Windows.Controls.ComboBox))]
    public class EnumParameterControl : BaseParameterControl, IConcreteParameterControl
    {
        /// <summary>
        /// Initializes static members of the <see cref="EnumParameterControl"/> class.
        /// </summary>
        static EnumParameterControl()
        {
            // Without this override the control would not get its own theme style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof (EnumParameterControl),
                new FrameworkPropertyMetadata(typeof (EnumParameterControl)));

            // Each class binding forwards through a static handler to a virtual instance method.
            CommandManager.RegisterClassCommandBinding(
                typeof (EnumParameterControl),
                new CommandBinding(OpenDropDownCommand, OnOpenDropDownExecuted));
            CommandManager.RegisterClassCommandBinding(
                typeof (EnumParameterControl),
                new CommandBinding(SelectPreviousCommand, OnSelectPreviousExecuted));
            CommandManager.RegisterClassCommandBinding(
                typeof (EnumParameterControl),
                new CommandBinding(SelectNextCommand, OnSelectNextExecuted));

            // add the Enter, Space, Ctrl+O, left and right key to the given object type
            CommandManager.RegisterClassInputBinding(
                typeof (EnumParameterControl), new InputBinding(OpenDropDownCommand, new KeyGesture(Key.Enter)));
            // Enter, Space and Ctrl+O all open the drop-down, and Left and Right step through the
            // entries.
            CommandManager.RegisterClassInputBinding(
                typeof (EnumParameterControl), new InputBinding(OpenDropDownCommand, new KeyGesture(Key.Space)));
            CommandManager.RegisterClassInputBinding(
                typeof (EnumParameterControl), new InputBinding(OpenDropDownCommand, new KeyGesture(Key.O, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(
                typeof (EnumParameterControl), new InputBinding(SelectPreviousCommand, new KeyGesture(Key.Left)));
            CommandManager.RegisterClassInputBinding(
                typeof (EnumParameterControl), new InputBinding(SelectNextCommand, new KeyGesture(Key.Right)));
        }

        #region dependency properties

        /// <summary>
        /// Identifies the ComboBoxStyle Dependency Property.
        /// </summary>  
        public static readonly DependencyProperty ComboBoxStyleProperty =
            DependencyProperty.Register("ComboBoxStyle", typeof(Style), typeof(EnumParameterControl), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the IsDropDownOpen dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(EnumParameterControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        /// <summary>
        /// Gets or sets the Combo box Style.
        /// </summary>
        public Style ComboBoxStyle
        {
            get { return (Style)GetValue(ComboBoxStyleProperty); }
            set { SetValue(ComboBoxStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop down is open.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return (bool) GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        #endregion

        #region ICommands

        /// <summary>
        /// The RoutedCommand for opening the drop down menu of the combo box.
        /// </summary>
        /// <seealso cref="OnOpenDropDownExecuted(ExecutedRoutedEventArgs)"/>
        public static readonly ICommand OpenDropDownCommand = new RoutedCommand("OpenDropDown", typeof(EnumParameterControl));

        /// <summary>
        /// The RoutedCommand for selecting the previous entry of the combo box.
        /// </summary>
        /// <seealso cref="OnSelectPreviousExecuted(ExecutedRoutedEventArgs)"/>
        public static readonly ICommand SelectPreviousCommand = new RoutedCommand("SelectPrevious", typeof(EnumParameterControl));

        /// <summary>
        /// The RoutedCommand for selecting the next entry of the combo box.
        /// </summary>
        /// <seealso cref="OnSelectNextExecuted(ExecutedRoutedEventArgs)"/>
        public static readonly ICommand SelectNextCommand = new RoutedCommand("SelectNext", typeof(EnumParameterControl));

        #endregion ICommands

        #region protected methods

        /// <summary>
        /// Called when the OpenDropDown-Command has been executed.
        /// </summary>
        protected virtual void OnOpenDropDownExecuted(ExecutedRoutedEventArgs e)
        {
            // The drop-down opens only for an editable enum model with at least two entries, since
            // one entry gives nothing to choose.
            if ((Model == null) || (Model is EmptyParameterModel) || (!Model.IsEditable) || !((EnumParameterModel)Model).HasMoreThanOneEntry)
            {
                return;
            }

            IsDropDownOpen = true;
        }

        /// <summary>
        /// Called when the SelectPrevious-Command has been executed.
        /// </summary>
        protected virtual void OnSelectPreviousExecuted(ExecutedRoutedEventArgs e)
        {
            // Entries can be null, so that is checked before any navigation.
            if ((Model == null) || (Model is EmptyParameterModel) || (((EnumParameterModel)Model).Entries == null) || (!Model.IsEditable))
            {
                return;
            }
            // The default collection view is used so that any sort or filter on the shared view
            // decides what "previous" and "next" mean.
            ICollectionView enumCollection = CollectionViewSource.GetDefaultView(((EnumParameterModel)Model).Entries);
            List<string> entries = enumCollection.Cast<string>().ToList();
            // A value that is not in the list gives -1, and then nothing changes.
            int index = entries.IndexOf(((EnumParameterModel)Model).Value);
            // At the first entry there is no previous entry and the value stays; there is no
            // wraparound.
            if (index > 0)
            {
                ((EnumParameterModel)Model).Value = entries[index - 1];
            }
        }

        /// <summary>
        /// Called when the SelectNext-Command has been executed.
        /// </summary>
        protected virtual void OnSelectNextExecuted(ExecutedRoutedEventArgs e)
        {
            if ((Model == null) || (Model is EmptyParameterModel) || (((EnumParameterModel)Model).Entries == null) || (!Model.IsEditable))
            {
                return;
            }
            ICollectionView enumCollection = CollectionViewSource.GetDefaultView(((EnumParameterModel)Model).Entries);
            List<string> entries = enumCollection.Cast<string>().ToList();
            int index = entries.IndexOf(((EnumParameterModel)Model).Value);
            // For example, with 3 entries and index 2 nothing changes; with index 0 the value
            // becomes entries[1].
            if ((index >= 0) && (index < entries.Count - 1))
            {
                ((EnumParameterModel)Model).Value = entries[index + 1];
            }
        }

        /// <summary>
        /// Static handler for the OpenDropDown command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The executed command arguments.</param>
        private static void OnOpenDropDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((EnumParameterControl)sender).OnOpenDropDownExecuted(e);
        }

        /// <summary>
        /// Static handler for the SelectPrevious command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The executed command arguments.</param>
        private static void OnSelectPreviousExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((EnumParameterControl)sender).OnSelectPreviousExecuted(e);
        }

        /// <summary>
        /// Static handler for the SelectNext command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The executed command arguments.</param>
        private static void OnSelectNextExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ((EnumParameterControl)sender).OnSelectNextExecuted(e);
        }

        /// <summary>
        /// Creates the model.
        /// </summary>
        /// <param name="parameter">The parameter object.</param>
        /// <returns>The Enum parameter control model.</returns>
        protected override BaseParameterModel CreateModel(IParameter parameter)
        {
            IEnumParameter p = parameter as IEnumParameter;

            if (p != null)
            {
                return new EnumParameterModel(p);
            }

            // A null parameter or one of the wrong type gives the placeholder.
            return CreateEmptyModel();
        }

        /// <summary>
        /// Creates an empty model.
        /// </summary>
        /// <returns>An EmptyParameterModel</returns>
        protected override BaseParameterModel CreateEmptyModel()
        {
            string name = ParameterNameFromPath;
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(ParameterDisplayName))
            {
                // The resource name is used only when no name from the path and no display name is
                // available.
                name = Basler.Pylon.Controls.Common.Properties.Resources.EnumParameterName;
            }

            return new EmptyParameterModel(new EmptyParameter(ParameterPropertyEnums.ParameterType.Enumeration, name));
        }

        /// <summary>
        /// Looks for a parameter on the camera object.
        /// </summary>
        /// <param name="parameterPath">The path to the parameter.</param>
        /// <returns>An IParameter object. Null if the path is invalid or the parameter
        /// could not be found.</returns>
        protected override IParameter FindParameter(string parameterPath)
        {
            // The EnumName cast selects the enum-typed indexer.
            return Camera.Parameters[(EnumName)parameterPath];
        }

        #endregion

        #region private methods

        /// <summary>
        /// Copy the current value text into the clipboard.
        /// </summary>
        protected override void CopyToClipboard()
        {
            EnumParameterModel model = Model as EnumParameterModel;
            if (model != null)
            {
                // Value may be null when the parameter is not readable.
                if (model.Value != null)
                {
                    Clipboard.SetText(model.Value);
                }
            }
        }

        #endregion
    }
}
