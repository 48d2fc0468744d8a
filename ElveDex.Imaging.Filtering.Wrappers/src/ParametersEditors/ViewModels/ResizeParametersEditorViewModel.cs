/*
 * Backs a resize editor whose stored state is three scale factors (width, height and resolution).
 * Each factor is relative to the image's initial pixel width, height or pixels-per-inch
 * resolution. The pixel, physical and resolution values are shown in units the user picks. A
 * CalcHub built in the constructor holds registrations, each pairing a source property with a
 * target property and a Calc method or constant for that target, sometimes with a condition. The
 * Calc methods turn scales into displayed values in the current units. The Get methods turn
 * displayed values back into pixels, inches and pixels per inch, which the scale-from-field Calc
 * methods divide by the initial values. Only the three scales leave the view model, through
 * InstantiateCurrentParameters and TrackableProperties.
 */
using System;
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.Reflection;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Enums;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
	/// <summary>
	/// Every derived value is a ratio against initialWidth, initialHeight or initialResolution, all
	/// fixed at construction. A zero in any of them gives infinite or NaN results in double
	/// arithmetic rather than an exception.
	/// </summary>
	public class ResizeParametersEditorViewModel : ViewModelBase, IGraphicParametersEditorViewModel
	{
		#region Constants
		/// <summary>
		/// The limits are in base units: pixel sizes in pixels and resolution in pixels per inch.
		/// The constraint Calc methods convert them to the current display units. For example, 1
		/// pixel against an 800-pixel initial width becomes 0.125 in Percent mode.
		/// </summary>
		private const double PixelMinSizeConstraint = 1.0,
							 PixelMaxSizeConstant = 300000,
							 InchMinResolutionConstraint = 1.0,
							 InchMaxResolutionConstraint = 9999.999;
		#endregion

		#region Fields
		/// <summary>
		/// The hub is built once in the constructor and kept in this field. Its registrations close
		/// over this instance and its initial values.
		/// </summary>
		readonly CalcHub<ResizeParametersEditorViewModel> calcHub;
		/// <summary>
		/// These are the reference pixel sizes that the scales multiply; a scale of 1.0 reproduces
		/// them exactly.
		/// </summary>
		readonly int initialWidth,
					 initialHeight;
		/// <summary>
		/// Initial resolution in pixels per inch. Physical sizes are pixel counts divided by it, so
		/// 800 px at 96 ppi is about 8.33 inches.
		/// </summary>
		readonly double initialResolution;

		/// <summary>
		/// Holds the same three scale names that InstantiateCurrentParameters copies. Every other
		/// property here is derived from these scales and the initial values.
		/// </summary>
		readonly HashSet<string> trackableProperties = new HashSet<string>
		{
			"WidthScale",
			"HeightScale",
			"ResolutionScale"
		};
		#endregion

		#region Init

		/// <summary>
		/// In each RegisterHandler call the first lambda names the source property and the second
		/// the target property. The third argument supplies the value. The optional fourth is a
		/// bool function that acts as the condition for that pairing.
		/// </summary>
		CalcHub<ResizeParametersEditorViewModel> CreateCalcHub()
		{
			// The pairings form cycles, such as WidthScale to PixelWidth and PixelWidth back to
			// WidthScale. WidthScale and HeightScale copy each other only while
			// ConstrainAspectRatio is true, which keeps both scales equal. Physical sizes map to
			// the width and height scales only while ResampleImage is true, and to ResolutionScale
			// while it is false. The registrations at the end pair each unit property with its
			// Min/Max limits, passing the base-unit constants and the matching initial size.
			var calcHub = new CalcHub<ResizeParametersEditorViewModel>(this)
				//Ширина и высота
				.RegisterHandler(
						m => m.WidthScale,
						m => m.HeightScale,
						() => WidthScale,
						() => ConstrainAspectRatio)
				.RegisterHandler(
						m => m.HeightScale,
						m => m.WidthScale,
						() => HeightScale,
						() => ConstrainAspectRatio)
				//Размер в пикселах
				.RegisterHandler(
						m => m.WidthScale,
						m => m.PixelWidth,
						CalcPixelWidth)
				.RegisterHandler(
						m => m.WidthScale,
						m => m.PhysicalWidth,
						CalcPhysicalWidth)
				.RegisterHandler(
						m => m.HeightScale,
						m => m.PixelHeight,
						CalcPixelHeight)
				.RegisterHandler(
						m => m.HeightScale,
						m => m.PhysicalHeight,
						CalcPhysicalHeight)
				//Разрешение
				.RegisterHandler(
						m => m.ResolutionScale,
						m => m.Resolution,
						CalcResolution)
				.RegisterHandler(
						m => m.ResolutionScale,
						m => m.PixelWidth,
						CalcPixelWidth)
				.RegisterHandler(
						m => m.ResolutionScale,
						m => m.PixelHeight,
						CalcPixelHeight)
				.RegisterHandler(
						m => m.ResolutionScale,
						m => m.PhysicalWidth,
						CalcPhysicalWidth)
				.RegisterHandler(
						m => m.ResolutionScale,
						m => m.PhysicalHeight,
						CalcPhysicalHeight)
				//Масштабы 
				.RegisterHandler(
						m => m.Resolution,
						m => m.ResolutionScale,
						CalcResolutionScale)
				.RegisterHandler(
						m => m.ResolutionUnits,
						m => m.Resolution,
						CalcResolution)
				//Пересчет масштаба при изменении размера в пикселах
				.RegisterHandler(
						m => m.PixelWidth,
						m => m.WidthScale,
						CalcWidthScaleOnPixelWidth)
				.RegisterHandler(
						m => m.PixelHeight,
						m => m.HeightScale,
						CalcHeightScaleOnPixelHeight)
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.PixelWidth,
						CalcPixelWidth)
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.PixelHeight,
						CalcPixelHeight)
				//Пересчет масштаба при изменении физического размера при включенном интерполировании
				.RegisterHandler(
						m => m.PhysicalWidth,
						m => m.WidthScale,
						CalcWidthScaleOnPhysicalWidth,
						() => ResampleImage)
				.RegisterHandler(
						m => m.PhysicalHeight,
						m => m.HeightScale,
						CalcHeightScaleOnPhysicalHeight,
						() => ResampleImage)
				//Пересчет масштаба при изменении физического размера при выключенном интерполировании
				.RegisterHandler(
						m => m.PhysicalWidth,
						m => m.ResolutionScale,
						CalcResolutionScaleOnPhysicalWidth,
						() => !ResampleImage)
				.RegisterHandler(
						m => m.PhysicalHeight,
						m => m.ResolutionScale,
						CalcResolutionScaleOnPhysicalHeight,
						() => !ResampleImage)
				//Конвертация физических размеров при смене единиц измерения длины
				.RegisterHandler(
						m => m.PhysicalWidthUnits,
						m => m.PhysicalWidth,
						CalcPhysicalWidth)
				.RegisterHandler(
						m => m.PhysicalHeightUnits,
						m => m.PhysicalHeight,
						CalcPhysicalHeight)
				//Условия выставления сопутствующих масштабов
				.RegisterHandler(
						m => m.ConstrainAspectRatio,
						m => m.ResolutionScale,
						() => 1.0,
						() => ConstrainAspectRatio)
				.RegisterHandler(
						m => m.ConstrainAspectRatio,
						m => m.WidthScale,
						() => 1.0,
						() => ConstrainAspectRatio)
				.RegisterHandler(
						m => m.ConstrainAspectRatio,
						m => m.HeightScale,
						() => 1.0,
						() => ConstrainAspectRatio)
				//Условия выставления сопутствующих масштабов
				.RegisterHandler(
						m => m.ResampleImage,
						m => m.ConstrainAspectRatio,
						() => true,
						() => !ResampleImage)
				.RegisterHandler(
						m => m.ResampleImage,
						m => m.ResolutionScale,
						() => 1.0,
						() => ResampleImage)
				.RegisterHandler(
						m => m.ResampleImage,
						m => m.WidthScale,
						() => 1.0,
						() => ResampleImage)
				.RegisterHandler(
						m => m.ResampleImage,
						m => m.HeightScale,
						() => 1.0,
						() => ResampleImage)
				//Инициализация и конвертация ограничений
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.PixelSizeIncrement,
						CalcPixelSizeIncrement)
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.MinPixelWidth,
						() => CalcPixelSizeConstraint(PixelMinSizeConstraint, initialWidth))
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.MaxPixelWidth,
						() => CalcPixelSizeConstraint(PixelMaxSizeConstant, initialWidth))
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.MinPixelHeight,
						() => CalcPixelSizeConstraint(PixelMinSizeConstraint, initialHeight))
				.RegisterHandler(
						m => m.PixelUnits,
						m => m.MaxPixelHeight,
						() => CalcPixelSizeConstraint(PixelMaxSizeConstant, initialHeight))
				.RegisterHandler(
						m => m.PhysicalWidthUnits,
						m => m.MinPhysicalWidth,
						() => CalcPhysicalSizeConstraint(PhysicalWidthUnits, PixelMinSizeConstraint, initialWidth))
				.RegisterHandler(
						m => m.PhysicalWidthUnits,
						m => m.MaxPhysicalWidth,
						() => CalcPhysicalSizeConstraint(PhysicalWidthUnits, PixelMaxSizeConstant, initialWidth))
				.RegisterHandler(
						m => m.PhysicalHeightUnits,
						m => m.MinPhysicalHeight,
						() => CalcPhysicalSizeConstraint(PhysicalHeightUnits, PixelMinSizeConstraint, initialHeight))
				.RegisterHandler(
						m => m.PhysicalHeightUnits,
						m => m.MaxPhysicalHeight,
						() => CalcPhysicalSizeConstraint(PhysicalHeightUnits, PixelMaxSizeConstant, initialHeight))
				.RegisterHandler(
						m => m.ResolutionUnits,
						m => m.MinResolution,
						() => CalcResolutionConstraint(InchMinResolutionConstraint, initialResolution))
				.RegisterHandler(
						m => m.ResolutionUnits,
						m => m.MaxResolution,
						() => CalcResolutionConstraint(InchMaxResolutionConstraint, initialResolution));

			return calcHub;
		}

		#endregion


		#region Calc Methods

		/// <summary>
		/// In Percent mode this returns the scale as a percent rounded to the 0.01 step, so a scale
		/// of 1.23456 gives 123.46; in Pixel mode it returns whole pixels.
		/// </summary>
		double CalcPixelWidth()
		{
			// The scale times the initial width gives the target width in pixels, so 800 × 1.5 =
			// 1200. Pixel mode rounds that to a whole pixel. Percent mode divides the initial
			// width back out, so it reports the scale times 100.
			var pixelWidth = initialWidth * WidthScale;

			switch(PixelUnits)
			{
					case PixelDimensionUnits.Percent: return Math.Round(pixelWidth / initialWidth * 100, 2);
							case PixelDimensionUnits.Pixel: return (int) Math.Round(pixelWidth);
					default: throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Height counterpart of CalcPixelWidth using initialHeight and HeightScale. With a
		/// 600-pixel initial height and a scale of 0.5, it gives 300 in Pixel mode or 50 in Percent
		/// mode.
		/// </summary>
		double CalcPixelHeight()
		{
			var pixelHeight = initialHeight * HeightScale;

			switch(PixelUnits)
			{
					case PixelDimensionUnits.Percent: return Math.Round(pixelHeight / initialHeight * 100, 2);
							case PixelDimensionUnits.Pixel: return (int) Math.Round(pixelHeight);
					default: throw new NotImplementedException();
			}
		}

		/// <summary>
		/// The step matches the precision of the displayed pixel values. Percent mode gets 0.01,
		/// which matches the two decimals CalcPixelWidth rounds to. Pixel mode gets whole pixels.
		/// </summary>
		double CalcPixelSizeIncrement()
		{
			switch (PixelUnits)
			{
				case PixelDimensionUnits.Percent:
					return .01;
				case PixelDimensionUnits.Pixel:
					return 1;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Converts a pixel limit to PixelUnits. In Percent mode the limit is expressed against the
		/// initial size, so 300000 against 800 pixels gives 37500. In Pixel mode it passes through
		/// unchanged. Any other enum value throws NotImplementedException.
		/// </summary>
		public double CalcPixelSizeConstraint(double сonstraint, double initial)
		{
			switch(PixelUnits)
			{
				case PixelDimensionUnits.Percent: return сonstraint/initial*100;
				case PixelDimensionUnits.Pixel: return сonstraint;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Turns a pixel limit into inches through the initial resolution, then into the requested
		/// units. For example, 300000 px at 96 ppi is 3125 in, or 7937.5 cm. In Percent mode the
		/// resolution cancels out, so the result equals pixelConstraint / pixelInitial × 100.
		/// </summary>
		public double CalcPhysicalSizeConstraint(PhysicalSizeUnits units, double pixelConstraint, double pixelInitial)
		{
			var inchConstraint = pixelConstraint / initialResolution;
			var inchInitial = pixelInitial / initialResolution;

			switch (units)
			{
				case PhysicalSizeUnits.Inches:
				case PhysicalSizeUnits.Centimeters:
				case PhysicalSizeUnits.Millimeters:
				case PhysicalSizeUnits.Points:
				case PhysicalSizeUnits.Picas:
					return inchConstraint * ConvertInchTo(units);
				case PhysicalSizeUnits.Percent:
					return inchConstraint / inchInitial * 100;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// In PixelsInch mode the limit passes through unchanged. In PixelsCentimeter mode it is
		/// divided by 2.54 to give pixels per centimeter.
		/// </summary>
		double CalcResolutionConstraint(double constraint, double initial)
		{
			// Only ResolutionUnits picks the branch. Any value other than the two handled here
			// throws NotImplementedException.
			switch (ResolutionUnits)
			{
				case ResolutionUnits.PixelsInch:
					return constraint;
				case ResolutionUnits.PixelsCentimeter:
					return constraint / 2.54;
				default:
					throw new NotImplementedException();
			}
		}

		#region Calc Image Resolution

		double CalcResolution()
		{
			// The initial resolution is scaled and rounded to whole pixels per inch before any
			// unit conversion. So in PixelsCentimeter mode the result is a whole ppi divided by
			// 2.54: 96 × 1.5 = 144 ppi becomes about 56.69.
			var resolution = (int)Math.Round(initialResolution * ResolutionScale);
			switch (ResolutionUnits)
			{
				case ResolutionUnits.PixelsInch: return resolution;
				case ResolutionUnits.PixelsCentimeter:
					return resolution / 2.54;
				default:
					throw new NotImplementedException();
			}
		}

		double CalcResolutionScale()
		{
			// GetResolution converts the displayed value back to ppi first, so the scale does not
			// depend on the current units. For example, 56.69 px/cm is about 144 ppi, which gives
			// 1.5 against an initial 96.
			return GetResolution() / initialResolution;
		}

		#endregion

		#region Calc Image Physical Sizes

		double CalcPhysicalWidth()
		{
			// Divides the pixel width by the resolution, each first converted to pixels and ppi,
			// to get inches. Multiplying by the units-per-inch factor then gives 1200 px at 300
			// ppi as 4 in, 10.16 cm or 288 points. Percent mode skips ConvertInchTo and compares
			// against the initial physical width: 4 in against 800/96 ≈ 8.33 in gives 48.
			var inch = GetPixelWidth() / GetResolution();

			switch (PhysicalWidthUnits)
			{
				case PhysicalSizeUnits.Inches:
				case PhysicalSizeUnits.Centimeters:
				case PhysicalSizeUnits.Millimeters:
				case PhysicalSizeUnits.Points:
				case PhysicalSizeUnits.Picas:
					return inch * ConvertInchTo(PhysicalWidthUnits);
				case PhysicalSizeUnits.Percent:
					return (GetPixelWidth() / GetResolution()) / (initialWidth / initialResolution) * 100;
				default:
					throw new NotImplementedException();
			}
		}

		double CalcPhysicalHeight()
		{
			// Height counterpart of CalcPhysicalWidth, using PhysicalHeightUnits and
			// initialHeight.
			var inch = GetPixelHeight()/GetResolution();

			switch (PhysicalHeightUnits)
			{
				case PhysicalSizeUnits.Inches:
				case PhysicalSizeUnits.Centimeters:
				case PhysicalSizeUnits.Millimeters:
				case PhysicalSizeUnits.Points:
				case PhysicalSizeUnits.Picas:
					return inch * ConvertInchTo(PhysicalHeightUnits);
				case PhysicalSizeUnits.Percent:
					return (GetPixelHeight() / GetResolution()) / (initialHeight / initialResolution) * 100;
				default:
					throw new NotImplementedException();
			}
		}

		#endregion

		#region Calc Scales On Pixels

		double CalcWidthScaleOnPixelWidth()
		{
			// Inverse of CalcPixelWidth. GetPixelWidth first normalizes Percent to pixels, so 1200
			// px and 150 percent both give 1.5 against an 800-pixel initial width.
			return GetPixelWidth()/initialWidth;
		}

		double CalcHeightScaleOnPixelHeight()
		{
			// Same inversion for height. 300 px or 50 percent against a 600-pixel initial height
			// gives 0.5.
			return GetPixelHeight() / initialHeight;
		}

		#endregion

		#region Calc Scales On Physical Size

		double CalcWidthScaleOnPhysicalWidth()
		{
			// Inches times the current ppi gives the pixel count the new physical size implies.
			// Dividing by the initial pixel count gives the scale, so 4 in × 300 ppi / 800 = 1.5.
			// The hub pairs this only with the ResampleImage condition.
			return GetPhysicalWidth()*GetResolution()/initialWidth;
		}

		double CalcHeightScaleOnPhysicalHeight()
		{
			// Height counterpart of CalcWidthScaleOnPhysicalWidth, dividing by initialHeight.
			return GetPhysicalHeight()*GetResolution()/initialHeight;
		}

		#endregion

		#region Calc Scales On Physical Size Without Sample

		double CalcResolutionScaleOnPhysicalWidth()
		{
			// Used under the !ResampleImage condition, where the pixel count stays and only the
			// physical size moves. The implied resolution is pixels per new inch: 1200 px over 4
			// in is 300 ppi, a scale of 3.125 against 96. A physical size of zero divides to
			// infinity.
			return (GetPixelWidth()/GetPhysicalWidth())/initialResolution;
		}

		double CalcResolutionScaleOnPhysicalHeight()
		{
			// Height counterpart; it gives the same kind of resolution scale from PixelHeight and
			// PhysicalHeight.
			return (GetPixelHeight()/GetPhysicalHeight())/initialResolution;
		}

		#endregion

		#endregion

		#region Get Methods

		double GetPixelWidth()
		{
			// Converts the displayed PixelWidth to pixels, so 150 percent of an 800-pixel width is
			// 1200. Nothing is rounded here, unlike in CalcPixelWidth.
			switch(PixelUnits)
			{
				case PixelDimensionUnits.Percent:
					return PixelWidth * initialWidth / 100;
				case PixelDimensionUnits.Pixel:
					return PixelWidth;
				default:
					throw new NotImplementedException();
			}
		}

		double GetPixelHeight()
		{
			// Same conversion for height against initialHeight.
			switch (PixelUnits)
			{
				case PixelDimensionUnits.Percent:
					return PixelHeight * initialHeight / 100;
				case PixelDimensionUnits.Pixel:
					return PixelHeight;
				default:
					throw new NotImplementedException();
			}
		}

		double GetPhysicalWidth()
		{
			// Converts the displayed PhysicalWidth to inches by dividing by units per inch, so
			// 10.16 cm / 2.54 = 4 in. In Percent mode it takes that percentage of the initial
			// width in inches: 48 percent of 800/96 in is 4 in.
			switch (PhysicalWidthUnits)
			{
				case PhysicalSizeUnits.Inches:
				case PhysicalSizeUnits.Centimeters:
				case PhysicalSizeUnits.Millimeters:
				case PhysicalSizeUnits.Points:
				case PhysicalSizeUnits.Picas:
					return PhysicalWidth / ConvertInchTo(PhysicalWidthUnits);
				case PhysicalSizeUnits.Percent:
					return initialWidth / initialResolution * PhysicalWidth / 100;
				default:
					throw new NotImplementedException();
			}
		}

		double GetPhysicalHeight()
		{
			// Height counterpart of GetPhysicalWidth, using initialHeight and PhysicalHeightUnits.
			switch (PhysicalHeightUnits)
			{
				case PhysicalSizeUnits.Inches:
				case PhysicalSizeUnits.Centimeters:
				case PhysicalSizeUnits.Millimeters:
				case PhysicalSizeUnits.Points:
				case PhysicalSizeUnits.Picas:
					return PhysicalHeight / ConvertInchTo(PhysicalHeightUnits);
				case PhysicalSizeUnits.Percent:
					return initialHeight / initialResolution * PhysicalHeight / 100;
				default:
					throw new NotImplementedException();
			}
		}

		double GetResolution()
		{
			// Always returns pixels per inch. A pixels-per-centimeter value is multiplied by 2.54,
			// so about 118.11 px/cm becomes about 300 ppi.
			switch (ResolutionUnits)
			{
				case ResolutionUnits.PixelsInch: return Resolution;
				case ResolutionUnits.PixelsCentimeter: return Resolution * 2.54;
				default:
					throw new NotImplementedException();
			}
		}

		static double ConvertInchTo(PhysicalSizeUnits units)
		{
			// Returns units per inch for each physical unit: 2.54 cm, 25.4 mm, 72 points or 6
			// picas. Percent has no fixed factor and yields NaN. Every caller in this class
			// handles Percent in its own branch before calling this.
			switch (units)
			{
				case PhysicalSizeUnits.Centimeters:
					return 2.54;
				case PhysicalSizeUnits.Inches:
					return 1;
				case PhysicalSizeUnits.Millimeters:
					return 25.4;
				case PhysicalSizeUnits.Percent:
					return Double.NaN;
				case PhysicalSizeUnits.Picas:
					return 6;
				case PhysicalSizeUnits.Points:
					return 72;
				default:
					throw new NotImplementedException();
			}
		}
		#endregion

		public HashSet<string> TrackableProperties
		{
			// Returns the field's own set instance, so changes a caller makes to it change the
			// view model's set.
			get { return trackableProperties; }
		}

		public IGraphicParameters InstantiateCurrentParameters()
		{
			// Only the three scales are copied. Displayed sizes, resolution values, units and the
			// two flags are not part of the result.
			return new ResizeParameters
			{
				HeightScale = HeightScale,
				WidthScale = WidthScale,
				ResolutionScale = ResolutionScale
			};
		}

		public void ResetCurrentParameters()
		{
			// Sets all three scales to 1 and both flags to true, then raises change notifications.
			ResetParameters();
		}

		#region Linking Properies

		public Array AvailablePixelDimensionUnits
		{
			// These build a fresh array of enum values on every get, for binding to unit
			// selectors.
			get { return Enum.GetValues(typeof(PixelDimensionUnits)); }
		}

		public Array AvailablePhysicalSizeUnits
		{
			get { return Enum.GetValues(typeof(PhysicalSizeUnits)); }
		}

		public Array AvailableResolutionUnits
		{
			get { return Enum.GetValues(typeof(ResolutionUnits)); }
		}

		#region WidthScale property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double WidthScale
		{
				// Stored in Catel's property bag with a registered default of 1, meaning the
				// initial width.
				get { return GetValue<double>(WidthScaleProperty); }
				set { SetValue(WidthScaleProperty, value); }
		}

		/// <summary>
		/// WidthScale property data.
		/// </summary>
		public static readonly PropertyData WidthScaleProperty = RegisterProperty<double>("WidthScale", typeof(double), 1);

		#endregion

		#region HeightScale property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double HeightScale
		{
			get { return GetValue<double>(HeightScaleProperty); }
			set { SetValue(HeightScaleProperty, value); }
		}

		/// <summary>
		/// HeightScale property data.
		/// </summary>
		public static readonly PropertyData HeightScaleProperty = RegisterProperty<double>("HeightScale", typeof(double), 1);

		#endregion

		#region ResolutionScale property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double ResolutionScale
		{
			get { return GetValue<double>(ResolutionScaleProperty); }
			set { SetValue(ResolutionScaleProperty, value); }
		}

		/// <summary>
		/// ResolutionScale property data.
		/// </summary>
		public static readonly PropertyData ResolutionScaleProperty = RegisterProperty<double>("ResolutionScale", typeof(double), 1);

		#endregion

		#region PixelWidth property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double PixelWidth
		{
			// Holds the width in PixelUnits, either pixels or percent. It is registered without an
			// explicit default, unlike the scales.
			get { return GetValue<double>(PixelWidthProperty); }
			set { SetValue(PixelWidthProperty, value); }
		}

		/// <summary>
		/// PixelWidth property data.
		/// </summary>
		public static readonly PropertyData PixelWidthProperty = RegisterProperty("PixelWidth", typeof (double));

		#endregion

		#region PixelHeight property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double PixelHeight
		{
			get { return GetValue<double>(PixelHeightProperty); }
			set { SetValue(PixelHeightProperty, value); }
		}

		/// <summary>
		/// PixelHeight property data.
		/// </summary>
		public static readonly PropertyData PixelHeightProperty = RegisterProperty("PixelHeight", typeof(double));

		#endregion

		#region PixelUnits property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public PixelDimensionUnits PixelUnits
		{
			// Its default is Pixel, so pixel fields start in whole pixels with an increment of 1.
			get { return GetValue<PixelDimensionUnits>(PixelUnitsProperty); }
			set { SetValue(PixelUnitsProperty, value); }
		}

		/// <summary>
		/// PixelUnits property data.
		/// </summary>
		public static readonly PropertyData PixelUnitsProperty = RegisterProperty<PixelDimensionUnits>("PixelUnits", typeof(PixelDimensionUnits),
			PixelDimensionUnits.Pixel);

		#endregion

		#region PhysicalWidth property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double PhysicalWidth
		{
			get { return GetValue<double>(PhysicalWidthProperty); }
			set { SetValue(PhysicalWidthProperty, value); }
		}

		/// <summary>
		/// PhysicalWidth property data.
		/// </summary>
		public static readonly PropertyData PhysicalWidthProperty = RegisterProperty("PhysicalWidth", typeof(double));
		#endregion

		#region PhysicalWidthUnits property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public PhysicalSizeUnits PhysicalWidthUnits
		{
			// Its default is Inches. Changing the units rewrites PhysicalWidth and its limits
			// through the hub's unit registrations.
			get { return GetValue<PhysicalSizeUnits>(PhysicalWidthUnitsProperty); }
			set { SetValue(PhysicalWidthUnitsProperty, value); }
		}

		/// <summary>
		/// PhysicalWidthUnits property data.
		/// </summary>
		public static readonly PropertyData PhysicalWidthUnitsProperty = RegisterProperty<PhysicalSizeUnits>("PhysicalWidthUnits", typeof(PhysicalSizeUnits),
			PhysicalSizeUnits.Inches);

		#endregion

		#region PhysicalHeight property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double PhysicalHeight
		{
			get { return GetValue<double>(PhysicalHeightProperty); }
			set { SetValue(PhysicalHeightProperty, value); }
		}

		/// <summary>
		/// PhysicalHeight property data.
		/// </summary>
		public static readonly PropertyData PhysicalHeightProperty = RegisterProperty("PhysicalHeight", typeof(double));
		#endregion

		#region PhysicalHeightUnits property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public PhysicalSizeUnits PhysicalHeightUnits
		{
			get { return GetValue<PhysicalSizeUnits>(PhysicalHeightUnitsProperty); }
			set { SetValue(PhysicalHeightUnitsProperty, value); }
		}

		/// <summary>
		/// PhysicalHeightUnits property data.
		/// </summary>
		public static readonly PropertyData PhysicalHeightUnitsProperty = RegisterProperty<PhysicalSizeUnits>("PhysicalHeightUnits", typeof(PhysicalSizeUnits),
			PhysicalSizeUnits.Inches);

		#endregion

		#region Resolution property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public double Resolution
		{
			// Shown in ResolutionUnits. The registered default of 96.0 does not depend on
			// initialResolution.
			get { return GetValue<double>(ResolutionProperty); }
			set { SetValue(ResolutionProperty, value); }
		}

		/// <summary>
		/// Resolution property data.
		/// </summary>
		public static readonly PropertyData ResolutionProperty = RegisterProperty<double>("Resolution", typeof(double), 96.0);

		#endregion

		#region ResolutionUnits property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public ResolutionUnits ResolutionUnits
		{
			get { return GetValue<ResolutionUnits>(ResolutionUnitsProperty); }
			set { SetValue(ResolutionUnitsProperty, value); }
		}

		/// <summary>
		/// ResolutionUnits property data.
		/// </summary>
		public static readonly PropertyData ResolutionUnitsProperty = RegisterProperty<ResolutionUnits>("ResolutionUnits", typeof(ResolutionUnits),
			ResolutionUnits.PixelsInch);

		#endregion

		#region ConstrainAspectRatio property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public bool ConstrainAspectRatio
		{
			// The registered default is false, but ResetParameters sets it to true during
			// construction.
			get { return GetValue<bool>(ConstrainAspectRatioProperty); }
			set { SetValue(ConstrainAspectRatioProperty, value); }
		}

		/// <summary>
		/// ConstrainAspectRatio property data.
		/// </summary>
		public static readonly PropertyData ConstrainAspectRatioProperty = RegisterProperty<bool>("ConstrainAspectRatio", typeof(bool), false);

		#endregion

		#region ResampleImage property

		/// <summary>
		/// Gets or sets the property value.
		/// </summary>
		public bool ResampleImage
		{
			get { return GetValue<bool>(ResampleImageProperty); }
			set { SetValue(ResampleImageProperty, value); }
		}

		/// <summary>
		/// ResampleImage property data.
		/// </summary>
		public static readonly PropertyData ResampleImageProperty = RegisterProperty<bool>("ResampleImage", typeof(bool), false, OnResampleImageChanged);

		/// <summary>
		/// Catel invokes this static change callback with the view model as sender, and it forwards
		/// the arguments to the instance method.
		/// </summary>
		private static void OnResampleImageChanged(object sender, AdvancedPropertyChangedEventArgs args)
		{
			((ResizeParametersEditorViewModel) sender).OnResampleImageChanged(args);
		}

		void OnResampleImageChanged(AdvancedPropertyChangedEventArgs args)
		{
			// When resampling is turned off, all three scales go back to 1, so pixel sizes return
			// to the initial ones. From then on physical edits go to ResolutionScale instead.
			// Turning resampling on resets nothing here.
			if((bool)args.NewValue == false)
			{
				WidthScale = 1.0;
				HeightScale = 1.0;
				ResolutionScale = 1.0;
			}
		}
		#endregion

		#region Constraint Properties

		#region PixelSizeIncrement

		/// <summary>
		/// Step for the pixel input fields; CalcPixelSizeIncrement rewrites it when PixelUnits
		/// changes.
		/// </summary>
		public double PixelSizeIncrement
		{
			get { return GetValue<double>(PixelSizeIncrementProperty); }
			set { SetValue(PixelSizeIncrementProperty, value); }
		}

		public static readonly PropertyData PixelSizeIncrementProperty =
				RegisterProperty<double>("PixelSizeIncrement", typeof (double), 1.0);

		#endregion

		#region MinPixelWidth

		/// <summary>
		/// The pixel limits start in pixels, matching the Pixel default of PixelUnits. The hub
		/// converts them when the units change.
		/// </summary>
		public double MinPixelWidth
		{
			get { return GetValue<double>(MinPixelWidthProperty); }
			set { SetValue(MinPixelWidthProperty, value); }
		}

		public static readonly PropertyData MinPixelWidthProperty =
				RegisterProperty<double>("MinPixelWidth", typeof (double), 1);
		
		#endregion

		#region MaxPixelWidth

		public double MaxPixelWidth
		{
			get { return GetValue<double>(MaxPixelWidthProperty); }
			set { SetValue(MaxPixelWidthProperty, value); }
		}

		public static readonly PropertyData MaxPixelWidthProperty =
				RegisterProperty<double>("MaxPixelWidth", typeof (double), PixelMaxSizeConstant);
		
		#endregion

		#region MinPixelHeight

		public double MinPixelHeight
		{
			get { return GetValue<double>(MinPixelHeightProperty); }
			set { SetValue(MinPixelHeightProperty, value); }
		}

		public static readonly PropertyData MinPixelHeightProperty =
				RegisterProperty<double>("MinPixelHeight", typeof (double), 1.0);
		
		#endregion

		#region MaxPixelHeight

		public double MaxPixelHeight
		{
			get { return GetValue<double>(MaxPixelHeightProperty); }
			set { SetValue(MaxPixelHeightProperty, value); }
		}

		public static readonly PropertyData MaxPixelHeightProperty =
				RegisterProperty<double>("MaxPixelHeight", typeof (double), PixelMaxSizeConstant);
		
		#endregion

		#region MinPhysicalWidth

		public double MinPhysicalWidth
		{
			get { return GetValue<double>(MinPhysicalWidthProperty); }
			set { SetValue(MinPhysicalWidthProperty, value); }
		}

		public static readonly PropertyData MinPhysicalWidthProperty =
				RegisterProperty<double>("MinPhysicalWidth", typeof (double), .001);
		
		#endregion

		#region MaxPhysicalWidth

		public double MaxPhysicalWidth
		{
			get { return GetValue<double>(MaxPhysicalWidthProperty); }
			set { SetValue(MaxPhysicalWidthProperty, value); }
		}

		public static readonly PropertyData MaxPhysicalWidthProperty =
				RegisterProperty<double>("MaxPhysicalWidth", typeof (double), 300000000);
		
		#endregion

		#region MinPhysicalHeight

		public double MinPhysicalHeight
		{
			get { return GetValue<double>(MinPhysicalHeightProperty); }
			set { SetValue(MinPhysicalHeightProperty, value); }
		}

		public static readonly PropertyData MinPhysicalHeightProperty =
				RegisterProperty<double>("MinPhysicalHeight", typeof (double), .001);
		
		#endregion

		#region MaxPhysicalHeight

		public double MaxPhysicalHeight
		{
			get { return GetValue<double>(MaxPhysicalHeightProperty); }
			set { SetValue(MaxPhysicalHeightProperty, value); }
		}

		public static readonly PropertyData MaxPhysicalHeightProperty =
				RegisterProperty<double>("MaxPhysicalHeight", typeof (double), 300000000);
		
		#endregion

		#region MinResolution

		public double MinResolution
		{
			get { return GetValue<double>(MinResolutionProperty); }
			set { SetValue(MinResolutionProperty, value); }
		}

		public static readonly PropertyData MinResolutionProperty =
				RegisterProperty<double>("MinResolution", typeof (double), .393);
		
		#endregion

		#region MaxResolution

		public double MaxResolution
		{
			get { return GetValue<double>(MaxResolutionProperty); }
			set { SetValue(MaxResolutionProperty, value); }
		}

		public static readonly PropertyData MaxResolutionProperty =
				RegisterProperty<double>("MaxResolution", typeof (double), 9999.999);
		
		#endregion

		#endregion
		#endregion


		#region Methods
		public ResizeParametersEditorViewModel(int initialWidth, int initialHeight, double initialResolution)
		{
			// The initial values must be assigned before CreateCalcHub, because its handlers read
			// them.
			this.initialWidth = initialWidth;
			this.initialHeight = initialHeight;
			this.initialResolution = initialResolution;

			// The hub is created before ResetParameters so that its registrations exist when the
			// reset writes and raises properties.
			calcHub = CreateCalcHub();

			ResetParameters();
		}

		void ResetParameters()
		{
			// The scales already default to 1, and Catel raises no change when a value is set to
			// what it already holds. That is why explicit notifications follow.
			WidthScale = 1.0;
			HeightScale = 1.0;
			ResolutionScale = 1.0;

			// ResampleImage starts false, so setting it to true fires OnResampleImageChanged, but
			// that path resets nothing.
			ConstrainAspectRatio = true;
			ResampleImage = true;

			// All three scales, both flags and all four unit properties are raised. This gives
			// every registration keyed on them the chance to fill the derived sizes, resolution,
			// increment and limits from the initial values.
			RaisePropertyChanged(() => WidthScale);
			RaisePropertyChanged(() => HeightScale);
			RaisePropertyChanged(() => ResolutionScale);

			RaisePropertyChanged(() => ConstrainAspectRatio);
			RaisePropertyChanged(() => ResampleImage);

			RaisePropertyChanged(() => PixelUnits);
			RaisePropertyChanged(() => PhysicalWidthUnits);
			RaisePropertyChanged(() => PhysicalHeightUnits);
			RaisePropertyChanged(() => ResolutionUnits);
		}
		#endregion
	}
}
