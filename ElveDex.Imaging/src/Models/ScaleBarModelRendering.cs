/*
 * Copies a scale bar's display settings into a separate model used for drawing, and adds
 * DipPerUnit and MeasurementUnit, which the caller sets after construction.
 */
using System;
using System.Windows;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.Models
{
    /// <summary>
    /// For rendering the scale bars in the image. One model for each Scale Bar.
    /// </summary>
    [Serializable]
    public class ScaleBarModelRendering : ScaleBarModel
    {        
        

        public double DipPerUnit
        {
            get;set;

        }

        public LengthUnit MeasurementUnit
        {
            get;set;

        }

        /// <summary>
        /// Twelve settings are copied one by one, so a ScaleBarModel property not listed here keeps
        /// its default; a null source throws NullReferenceException on the first read.
        /// </summary>
        public ScaleBarModelRendering(ScaleBarModel value)
        {
            Tickmarks = value.Tickmarks;
            Foreground = value.Foreground;
            Background = value.Background;
            LabelColor = value.LabelColor;
            TickBorderWidth = value.TickBorderWidth;
            ScaleBarLengthRestrictionType = value.ScaleBarLengthRestrictionType;
            ScaleBarLengthRestriction = value.ScaleBarLengthRestriction;
            TickHeight = value.TickHeight;
            TickWidth = value.TickWidth;
            FontWeight = value.FontWeight;
            FontSize = value.FontSize;
            IsVisible = value.IsVisible;
        }

        
    }
}
