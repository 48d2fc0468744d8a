using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Win32;
using Catel.Data;
using Catel.MVVM;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using System.Linq;
using AForge.Imaging;
using ElveDex.Common;
using ElveDex.Common.Messages;
using ElveDex.Common.Models;

namespace ElveDex.Imaging.Models
{
	/// <summary>
	/// Document model for one image: the raster layer, its calibration, the measurement shapes
	/// drawn on it and the document metadata. Shapes live in Measurements and are kept apart from
	/// the bitmap.
	/// </summary>
	public class ImageModel : SavableModelBase<ImageModel>, IBitmapGraphicContext, IGraphicContext, IVisualObjectsGraphicContext
	{
		#region Public Properties
		/// <summary>
		/// Image layer that is created on Open or Refresh action. Never changed by other actions.
		/// </summary>
		public static readonly PropertyData ImageLayerProperty = RegisterProperty("ImageLayer", typeof(WriteableBitmap), null, OnImageLayerChanged);

		public WriteableBitmap ImageLayer
		{
			get { return GetValue<WriteableBitmap>(ImageLayerProperty); }
			set { SetValue(ImageLayerProperty, value); }
		}

		/// <summary>
		/// Bitmap that is modified by manipulations with image like save, open, copy & paste actions.
		/// </summary>
		public WriteableBitmap Bitmap
		{
			get { return ImageLayer; }
			set { ImageLayer = value; }
		}

		/// <summary>
		/// Specify the calibration unit of measurement of the image (nm, pixels etc.) for including in the resolution from standard dpi units.
		/// </summary>
		public static readonly PropertyData CalibrationProperty = RegisterProperty("Calibration", typeof(CalibrationModel));
		public CalibrationModel Calibration
		{
			get => (CalibrationModel)GetValue(CalibrationProperty);
			set => SetValue(CalibrationProperty, value);
		}

		/// <summary>
		/// Collection of extra info items that are displayed above the image.
		/// </summary>
		public static readonly PropertyData ExtraInfoItemsProperty = RegisterProperty("ExtraInfoItems", typeof(ObservableCollection<IImageExtraInfoUIElement>), () => new ObservableCollection<IImageExtraInfoUIElement>());

		public ObservableCollection<IImageExtraInfoUIElement> ExtraInfoItems
		{
			get { return GetValue<ObservableCollection<IImageExtraInfoUIElement>>(ExtraInfoItemsProperty); }
			set { SetValue(ExtraInfoItemsProperty, value); }
		}

		/// <summary>
		/// Bottom layer for future and current measurements.
		/// </summary>
		public static readonly PropertyData CellCountRasterLayerProperty = RegisterProperty("CellCountRasterLayer", typeof(WriteableBitmap));

		public WriteableBitmap CellCountRasterLayer
		{
			get { return GetValue<WriteableBitmap>(CellCountRasterLayerProperty); }
			set { SetValue(CellCountRasterLayerProperty, value); }
		}

		/// <summary>
		/// Specify if this image can be saved as a .msvis file (can be opened)
		/// or it was copied to the clipboard as an ordinary image from Paint, for example
		/// </summary>
		public static readonly PropertyData IsElveDexFormatProperty = RegisterProperty("IsElveDexFormat", typeof(bool));
		public bool IsElveDexFormat
		{
			get { return GetValue<bool>(IsElveDexFormatProperty); }
			set { SetValue(IsElveDexFormatProperty, value); }
		}

		/// <summary>
		/// Contains collection of GraphicObjectModels, which interact with geometric shapes and lines in GraphicsCanvas.
		/// </summary>
		public static readonly PropertyData MeasurementsProperty = RegisterProperty("Measurements", typeof(ObservableCollection<GraphicPrimitiveModelBase>), () => new ObservableCollection<GraphicPrimitiveModelBase>());

		public ObservableCollection<GraphicPrimitiveModelBase> Measurements
		{
			get { return GetValue<ObservableCollection<GraphicPrimitiveModelBase>>(MeasurementsProperty); }
			private set { SetValue(MeasurementsProperty, value); }
		}

		public static readonly PropertyData HasLinkedMetadataProperty = RegisterProperty("HasLinkedMetadata", typeof(bool));

		public bool HasLinkedMetadata
		{
			get { return GetValue<bool>(HasLinkedMetadataProperty); }
			set { SetValue(HasLinkedMetadataProperty, value); }
		}

		/// <summary>
		/// Defaults to 96, which is the WPF device-independent dpi, so an image without resolution
		/// data is measured at the screen's logical scale.
		/// </summary>
		public static readonly PropertyData ResolutionProperty = RegisterProperty<double>("Resolution", typeof(double), 96);

		public double Resolution
		{
			get { return GetValue<double>(ResolutionProperty); }
			set { SetValue(ResolutionProperty, value); }
		}

		public static readonly PropertyData IsNewProperty = RegisterProperty("IsNew", typeof(bool));

		public bool IsNew
		{
			get { return GetValue<bool>(IsNewProperty); }
			set { SetValue(IsNewProperty, value); }
		}

		public static readonly PropertyData RevisionProperty = RegisterProperty("Revision", typeof(int));

		public int Revision
		{
			get { return GetValue<int>(RevisionProperty); }
			set { SetValue(RevisionProperty, value); }
		}

		public static readonly PropertyData ContentStatusProperty = RegisterProperty("ContentStatus", typeof(string));

		public string ContentStatus
		{
			get { return GetValue<string>(ContentStatusProperty); }
			set { SetValue(ContentStatusProperty, value); }
		}

		public static readonly PropertyData DescriptionProperty = RegisterProperty("Description", typeof(string));

		public string Description
		{
			get { return GetValue<string>(DescriptionProperty); }
			set { SetValue(DescriptionProperty, value); }
		}

		public static readonly PropertyData SubjectProperty = RegisterProperty("Subject", typeof(string));

		public string Subject
		{
			get { return GetValue<string>(SubjectProperty); }
			set { SetValue(SubjectProperty, value); }
		}

		public static readonly PropertyData KeywordsProperty = RegisterProperty("Keywords", typeof(string));

		public string Keywords
		{
			get { return GetValue<string>(KeywordsProperty); }
			set { SetValue(KeywordsProperty, value); }
		}

		public static readonly PropertyData ImageTitleProperty = RegisterProperty("ImageTitle", typeof(string));

		public string ImageTitle
		{
			get { return GetValue<string>(ImageTitleProperty); }
			set { SetValue(ImageTitleProperty, value); }
		}

		public static readonly PropertyData CreatorProperty = RegisterProperty("Creator", typeof(string));

		public string Creator
		{
			get { return GetValue<string>(CreatorProperty); }
			set { SetValue(CreatorProperty, value); }
		}

		/// <summary>
		/// Nullable so that "unknown" can be stored apart from a real time.
		/// </summary>
		public static readonly PropertyData CreatedProperty = RegisterProperty("Created", typeof(DateTime?));

		/// <summary>
		/// Use this as the time the image was first exposed to film or in a negative format
		/// </summary>
		public DateTime? Created
		{
			get { return GetValue<DateTime?>(CreatedProperty); }
			set { SetValue(CreatedProperty, value); }
		}

		public static readonly PropertyData LastModifiedByProperty = RegisterProperty("LastModifiedBy", typeof(string));

		public string LastModifiedBy
		{
			get { return GetValue<string>(LastModifiedByProperty); }
			set { SetValue(LastModifiedByProperty, value); }
		}

		public static readonly PropertyData LastModifiedProperty = RegisterProperty("LastModified", typeof(DateTime?));

		public DateTime? LastModified
		{
			get { return GetValue<DateTime?>(LastModifiedProperty); }
			set { SetValue(LastModifiedProperty, value); }
		} 
		#endregion

		/// <summary>
		///	Marks the image as saved
		/// </summary>
		public void ClearDirtyFlag()
		{
			IsDirty = false;
		}

		/// <summary>
		/// Static because Catel property callbacks are registered per type. The sender is the
		/// model, but only the new value is used.
		/// </summary>
		private static void OnImageLayerChanged(object sender, AdvancedPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				ImageLayerChangedMessage.SendWith(e.NewValue as WriteableBitmap);
			}
		}
	}
}
