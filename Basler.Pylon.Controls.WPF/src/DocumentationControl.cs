using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Parameters;
using BaseColorProperties = Basler.Pylon.Controls.WPF.Common.BaseColorProperties;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// Description parameter control.
    /// </summary>
    [DesignTimeVisible(false)]
    public class DocumentationControl : Control
    {
        /// <summary>
        /// Identifies the Model Dependency Property.
        /// </summary>  
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(DocumentationModel), typeof(DocumentationControl), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the Parameter DependencyProperty.
        /// </summary>  
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(IParameter), typeof(DocumentationControl), new PropertyMetadata(null, OnParameterPropertyChanged));

        /// <summary>
        /// Initializes static members of the <see cref="DocumentationControl"/> class.
        /// </summary>
        static DocumentationControl()
        {
            // Without this the control would use the Control base style instead of its own theme
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (DocumentationControl), new FrameworkPropertyMetadata(typeof(DocumentationControl)));

            // This shares the common color dependency properties with this control type.
            BaseColorProperties.AddOwner(typeof (DocumentationControl));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentationControl"/> class.
        /// </summary>
        public DocumentationControl()
        {
            // The model is rebuilt on load as well, so a Parameter set before the template is
            // loaded still takes effect.
            Loaded += DocumentationControl_Loaded;
        }

        private void DocumentationControl_Loaded(object sender, RoutedEventArgs e)
        {
            ReinitializeModel();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        [Browsable(false)]
        public DocumentationModel Model
        {
            get { return (DocumentationModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Called when the Parameter dependency property has changed.
        /// </summary>
        /// <param name="dependencyObject">The object, where the dependency property has changed.</param>
        /// <param name="dependencyPropertyChangedEventArgs">The dependency property argument.</param>
        private static void OnParameterPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            DocumentationControl control = dependencyObject as DocumentationControl;
            if (control == null)
            {
                return;
            }

            control.ReinitializeModel();
        }

        /// <summary>
        /// Reinitializes the model.
        /// </summary>
        protected void ReinitializeModel()
        {
            if (!Dispatcher.CheckAccess())
            {
                // BeginInvoke queues the call without blocking, so calls from worker threads are
                // handled later on the UI thread.
                Dispatcher.BeginInvoke(new Action(ReinitializeModel));
                return;
            }

            IParameter parameter = Parameter;

            if (parameter == null)
            {
                // A null parameter gives a placeholder model of Unknown type. The previous model
                // is not disposed on this path.
                Model = CreateEmptyModel();
                return;
            }

            if (Model != null)
            {
                // The old model is disposed before it is replaced.
                Model.Dispose();
            }

            Model = CreateModel(parameter);
        }

        private DocumentationModel CreateEmptyModel()
        {
            return new DocumentationModel(new EmptyParameter(ParameterPropertyEnums.ParameterType.Unknown));
        }

        private DocumentationModel CreateModel(IParameter parameter)
        {
            return new DocumentationModel(parameter);
        }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        [Browsable(true)]
        public IParameter Parameter
        {
            get { return (IParameter)GetValue(ParameterProperty); }
            set { SetValue(ParameterProperty, value); }
        }
    }
}
