using Basler.Pylon.Controls.Common;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// This class encapsulates drag info when a ParameterControl must be dragged.
    /// </summary>
    public sealed class ParameterControlDragData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterControlDragData"/> class.
        /// </summary>
        /// <param name="control">The parameter control the user wants to drag.</param>
        /// <param name="camera">The camera on which the parameter lives.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterPath">The path to the parameter.</param>
        public ParameterControlDragData(BaseParameterControl control, 
                                        ICamera camera, 
                                        IParameter parameter, 
                                        string parameterPath)
        {
            // This is a plain snapshot of the arguments; none of them is checked for null.
            ParameterControl = control;
            ParameterPath = parameterPath;
            Parameter = parameter;
            Camera = camera;
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        public IParameter Parameter { get; private set; }

        /// <summary>
        /// Gets the parameter path.
        /// </summary>
        public string ParameterPath { get; private set; }
        
        /// <summary>
        /// Gets the camera the parameter originates from.
        /// </summary>
        public ICamera Camera { get; private set; }

        /// <summary>
        /// Gets the parameter control that was dragged.
        /// </summary>
        public BaseParameterControl ParameterControl { get; private set; }
    }
}
