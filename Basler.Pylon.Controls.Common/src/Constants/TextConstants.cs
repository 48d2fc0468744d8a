namespace Basler.Pylon.Controls.Common.Constants
{
	/// <summary>
	/// Constants are used in the program.
	/// </summary>
	public static class TextConstants
	{
		/// <summary>
		/// Root category name of camera nodemap, does not exist in the camera.
		/// </summary>
		public const string RootCategoryName = "Root";

		/// <summary>
		/// Filter of save image file dialog.
		/// </summary>
		public const string SaveFileFilter = "BMP file (*.bmp)|*.bmp|JPEG file (*.jpeg)|*.jpeg|PNG file (*.png)|*.png|TIFF file (*.tiff)|*.tiff";

		/// <summary>
		/// The date format of saving file.
		/// </summary>
		public const string SaveFileDateFormat = "yyyy-MM-dd";

		/// <summary>
		/// The time format of saving file, cannot include ":".
		/// </summary>
		public const string SaveFileTimeFormat = "HH-mm-ss";

		/// <summary>
		/// The prefix of design time node type.
		/// </summary>
		public const string DesignTimeNodeTypePrefix="NODETYPEPREFIX";

		/// <summary>
		/// The category name in GenApi.
		/// </summary>
		public const string FilterCategoryName="VirtualFilterCategory";

		/// <summary>
		/// The command name in GenApi.
		/// </summary>
		public const string DeviceResetCommandName = "DeviceReset";

		/// <summary>
		/// Suffix that marks a stream grabber category name. Unlike the values in CategoryNames, it
		/// is meant to match the end of a name, not the whole name. Changing this text changes
		/// which categories are recognized, so every name that should carry this suffix has to be
		/// changed along with it.
		/// </summary>
		public const string StreamGrabberCategorySuffix = "StreamGrabber";
	}
}
