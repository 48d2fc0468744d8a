/*
 * Lets a user edit the H, S and L float values of an AdjustHSLParameters inside a Catel view
 * model. The constructor copies the incoming values into registered properties, so Catel raises
 * change notifications as the UI edits them. The passed parameters object is only read, never
 * written. InstantiateCurrentParameters builds a new parameters object from whatever the three
 * properties hold at that moment. ResetCurrentParameters sets all three to zero.
 */
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class AdjustHSLParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
    {
        #region Fields

        /// <summary>
        /// The names here match the strings passed to RegisterProperty below. A misspelled entry
        /// would not refer to any property of this view model.
        /// </summary>
        private readonly HashSet<string> trackableProperties = new HashSet<string>
        {
            "H",
            "S",
            "L",
        };

        public static readonly PropertyData HProperty =
            RegisterProperty("H", typeof(float));

        public static readonly PropertyData SProperty =
            RegisterProperty("S", typeof(float));

        public static readonly PropertyData LProperty =
            RegisterProperty("L", typeof(float));

        #endregion
        #region Constructors

        public AdjustHSLParametersEditorViewModel(AdjustHSLParameters parameters)
        {
            H = parameters.H;
            S = parameters.S;
            L = parameters.L;
        }

        #endregion

        #region Properties

        public float H
        {
            get { return GetValue<float>(HProperty); }
            set { SetValue(HProperty, value); }
        }

        public float S
        {
            get { return GetValue<float>(SProperty); }
            set { SetValue(SProperty, value); }
        }

        public float L
        {
            get { return GetValue<float>(LProperty); }
            set { SetValue(LProperty, value); }
        }

        public HashSet<string> TrackableProperties
        {
            get { return trackableProperties; }
        }

        #endregion

        #region IGraphicParametersEditorViewModel Members

        public Interfaces.IGraphicParameters InstantiateCurrentParameters()
        {
            // A new object is built on each call, so callers never share an instance with the view
            // model, and later edits do not change it.
            return new AdjustHSLParameters
                {
                    H = this.H,
                    S = this.S,
                    L = this.L
                };
        }

        public void ResetCurrentParameters()
        {
            H = 0f;
            S = 0f;
            L = 0f;
        }

        #endregion
    }
}
