/*
 * Lets a user edit the R, G and B float values of an AdjustRGBParameters through registered Catel
 * properties. The constructor copies the three channels in and only reads the passed object. Edits
 * stay in the view model until InstantiateCurrentParameters copies the current values into a new
 * AdjustRGBParameters. ResetCurrentParameters puts every channel back to zero. TrackableProperties
 * exposes the three property names as a set.
 */
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class AdjustRGBParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
    {
        #region Fields

        /// <summary>
        /// Each entry must be spelled exactly like its RegisterProperty name below to refer to that
        /// property.
        /// </summary>
        private readonly HashSet<string> trackableProperties = new HashSet<string>
        {
            "R",
            "G",
            "B",
        };

        public static readonly PropertyData RProperty =
            RegisterProperty("R", typeof(float));

        public static readonly PropertyData GProperty =
            RegisterProperty("G", typeof(float));

        public static readonly PropertyData BProperty =
            RegisterProperty("B", typeof(float));

        #endregion
        #region Constructors

        public AdjustRGBParametersEditorViewModel(AdjustRGBParameters parameters)
        {
            R = parameters.R;
            G = parameters.G;
            B = parameters.B;
        }

        #endregion

        #region Properties

        public float R
        {
            get { return GetValue<float>(RProperty); }
            set { SetValue(RProperty, value); }
        }

        public float G
        {
            get { return GetValue<float>(GProperty); }
            set { SetValue(GProperty, value); }
        }

        public float B
        {
            get { return GetValue<float>(BProperty); }
            set { SetValue(BProperty, value); }
        }

        public HashSet<string> TrackableProperties
        {
            get { return trackableProperties; }
        }

        #endregion

        #region IGraphicParametersEditorViewModel Members

        public Interfaces.IGraphicParameters InstantiateCurrentParameters()
        {
            return new AdjustRGBParameters
                {
                    R = this.R,
                    G = this.G,
                    B = this.B
                };
        }

        /// <summary>
        /// Only the view model's values are reset. The parameters object given to the constructor
        /// keeps its own values.
        /// </summary>
        public void ResetCurrentParameters()
        {
            R = 0f;
            G = 0f;
            B = 0f;
        }

        #endregion
    }
}
