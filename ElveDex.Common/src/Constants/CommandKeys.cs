/*
 * Fixed Guid keys for view, file, edit, measurement, clipboard and area commands, grouped by the
 * comment above each block. They are static readonly fields rather than constants, so each Guid is
 * parsed from its string once, when the class is first used. Code that compares keys compares Guid
 * values, so any change to a string here changes the key seen by every user of that field.
 */
namespace ElveDex.Common.Constants
{
	using System;

	public static class CommandKeys
	{
		//View
		public static readonly Guid ZoomInCommand = new Guid("F5C8734E-CECC-4EA1-8C88-B3BB52630A5A");
		public static readonly Guid ZoomOutCommand = new Guid("9011FBFD-C100-4E62-BF9A-8A5C07D7E44E");
		public static readonly Guid OriginalSizeCommand = new Guid("FEB42299-3C8D-4778-BE98-C87907641573");
		public static readonly Guid FitToViewCommand = new Guid("802332F5-CDD7-42DE-AD13-440BABDA1EFD");
		public static readonly Guid FullScreenCommand = new Guid("CC3050C5-C2EE-45F5-82B6-D9B90E416083");

		//File
		public static readonly Guid SaveCommand = new Guid("E16E66FA-6504-4526-BD30-09378A802B39");

		//Edit
		public static readonly Guid UndoCommand = new Guid("6A3708ED-BC80-41FF-BF33-B97529B65B6A");
		public static readonly Guid RedoCommand = new Guid("8A53F349-14D9-4960-A619-3B7F4CA6DCAF");
		public static readonly Guid FormatPainterCommand = new Guid("2BF6534F-2261-42A2-93E6-02E26219E3D0");
		public static readonly Guid DeleteImageFileCommand = new Guid("10ACFAAD-A566-40D7-B472-0A17B49DBC98");

		//Other
		public static readonly Guid DeleteMeasurementsCommand = new Guid("D0E2BE73-D782-46C2-807B-39A336214512");
		public static readonly Guid HideMeasurementsCommand = new Guid("C9B1109B-4A49-4E08-BCB2-C9E5AF72FAD1");

		/// <summary>
		/// The clipboard keys have no heading of their own and follow the Other group.
		/// </summary>
		public static readonly Guid CutCommand = new Guid("C0708691-A939-483E-85C5-C43946C24057");
		public static readonly Guid CopyCommand = new Guid("0E2D5A23-10A1-4B18-A649-F6811F2A0AED");
		public static readonly Guid PasteCommand = new Guid("8AF9F4FE-D28D-41D7-81EC-F3460AEB23E6");

		/// <summary>
		/// Like every key here, this value is only meaningful as an identity and is not decoded
		/// anywhere in this class.
		/// </summary>
		public static readonly Guid ToggleAoiCommand = new Guid("C0ADD52D-0780-42CE-BECE-066723F9C1B2");
	}
}
