/*
 * Edits the single Gamma value of a GammaParameters. It is copied in at construction, held in a
 * registered Catel property and copied into a new GammaParameters by InstantiateCurrentParameters.
 */
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class GammaParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
    {
        #region Fields

        private readonly HashSet<string> trackableProperties = new HashSet<string>
        {
            "Gamma"
        };

        /// <summary>
        /// Registered as double, unlike the float values of the other editors here, so the
        /// accessors use GetValue and SetValue with double.
        /// </summary>
        public static readonly PropertyData GammaProperty =
            RegisterProperty("Gamma", typeof(double));

        #endregion
        #region Constructors

        public GammaParametersEditorViewModel(GammaParameters parameters)
        {
            this.Gamma = parameters.Gamma;
        }

        #endregion

        #region Properties

        public double Gamma
        {
            get { return this.GetValue<double>(GammaProperty); }
            set { this.SetValue(GammaProperty, value); }
        }

        public HashSet<string> TrackableProperties
        {
            get { return trackableProperties; }
        }

        #endregion

        #region IGraphicParametersEditorViewModel Members

        public Interfaces.IGraphicParameters InstantiateCurrentParameters()
        {
            return new GammaParameters
            {
                Gamma = this.Gamma
            };
        }

        public void ResetCurrentParameters()
        {
            // Reset uses 1, not the 0 that the other editors use.
            this.Gamma = 1d;
        }

        #endregion
    }
}
