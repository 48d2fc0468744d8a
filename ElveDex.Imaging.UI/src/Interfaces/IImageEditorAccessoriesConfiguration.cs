/*
 * Describes the settings an image editor's accessories draw on: size and resolution, ruler, grid
 * and scale bar visibility, grid appearance and calibration. Size, DPI and visibility are
 * read-only, while ruler zeros, grid settings and calibration can be set. Because the interface
 * extends INotifyPropertyChanged, consumers can observe changes to these values.
 */
using System.ComponentModel;
using System.Windows.Media;
using ElveDex.Common.Enums;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.UI.Interfaces
{
	public interface IImageEditorAccessoriesConfiguration : INotifyPropertyChanged
	{

        string ContentId
		{
			get;
        }

        double Width
        { get; }

	    double Height
	    { get; }

        /// <summary>
        /// Horizontal and vertical resolution are kept apart, so pixels need not be square.
        /// </summary>
        double DpiX
        {
            get;
        }
        
        double DpiY
        {
            get;
        }
        
        bool IsRulerVisible
        {
            get;
        }
        
        bool IsGridVisible
        {
            get;
        }
        
        bool IsScaleBarVisible
        {
            get;
        }
        
        /// <summary>
        /// Settable, unlike the size and visibility members above.
        /// </summary>
        double HorizontalRulerZero
        {
            get;
            set;
        }
        
        double VerticalRulerZero
        {
            get;
            set;
        }
        
        /// <summary>
        /// Nullable, so the grid color may be left unset.
        /// </summary>
        Color? GridBrush
        {
            get;
            set;
        }
        
        LineStyle GridLineStyle
        {
            get;
            set;
        }
        
        double GridLineStep
        {
            get;
            set;
        }
        
        int GridSubdivisions
        {
            get;
            set;
        }

        CalibrationModel Calibration
        {
            get;
            set;
        }
    }
}
