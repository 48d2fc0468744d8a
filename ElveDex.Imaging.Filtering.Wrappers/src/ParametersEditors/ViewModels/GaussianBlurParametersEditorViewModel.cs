/*
 * Editor view model for a single Radius value, copied from the parameters passed in. The preview
 * view model watches PropertyChanged for the names in TrackableProperties and takes snapshots
 * through InstantiateCurrentParameters.
 */
using System.Collections.Generic;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Imaging.Filtering.Interfaces;
using Catel.Services;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class GaussianBlurParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
    {
        private readonly HashSet<string> trackableProperties = new HashSet<string> {"Radius"};

        public GaussianBlurParametersEditorViewModel(GaussianBlurParameters parameters)
        {
            this.Radius = parameters.Radius;
        }

        public static readonly PropertyData RadiusProperty = RegisterProperty("Radius", typeof(double));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public HashSet<string> TrackableProperties
        {
            get { return trackableProperties; }
        }

        public IGraphicParameters InstantiateCurrentParameters()
        {
            // Returns a new object on each call, so a snapshot handed to a filter run is not
            // changed by later edits.
            return new GaussianBlurParameters { Radius = Radius };
        }


        public void ResetCurrentParameters()
        {
            // Reset uses 3, not the radius the editor was created with.
            Radius = 3;
        }
    }
}
