/*
 * Edits the Brightness and Contrast floats of a BrightnessContrastParameters in a Catel view
 * model. Both values are copied in at construction and kept in registered properties, which raise
 * change notifications when set. InstantiateCurrentParameters reads the current pair into a new
 * parameters object. ResetCurrentParameters zeroes both. The set returned by TrackableProperties
 * names the same two registered properties.
 */
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class BrightnessContrastParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
    {
        #region Fields

        /// <summary>
        /// These strings must equal the names registered below, or the set would not match any
        /// property of this class.
        /// </summary>
        private readonly HashSet<string> trackableProperties = new HashSet<string>
        {
            "Brightness",
            "Contrast",
        };

        public static readonly PropertyData BrightnessProperty =
            RegisterProperty("Brightness", typeof(float));

        public static readonly PropertyData ContrastProperty =
            RegisterProperty("Contrast", typeof(float));

        #endregion
        #region Constructors

        public BrightnessContrastParametersEditorViewModel(BrightnessContrastParameters parameters)
        {
            Brightness = parameters.Brightness;
            Contrast = parameters.Contrast;
        }

        #endregion

        #region Properties

        public float Brightness
        {
            get { return this.GetValue<float>(BrightnessProperty); }
            set { this.SetValue(BrightnessProperty, value); }
        }

        public float Contrast
        {
            get { return this.GetValue<float>(ContrastProperty); }
            set { this.SetValue(ContrastProperty, value); }
        }

        public HashSet<string> TrackableProperties
        {
            get { return trackableProperties; }
        }

        #endregion

        #region IGraphicParametersEditorViewModel Members

        /// <summary>
        /// A separate object per call. Later edits in the view model do not reach objects already
        /// returned.
        /// </summary>
        public Interfaces.IGraphicParameters InstantiateCurrentParameters()
        {
            return new BrightnessContrastParameters
                {
                    Brightness = this.Brightness,
                    Contrast = this.Contrast
                };
        }

        public void ResetCurrentParameters()
        {
            Brightness = 0f;
            Contrast = 0f;
        }

        #endregion
    }
}
