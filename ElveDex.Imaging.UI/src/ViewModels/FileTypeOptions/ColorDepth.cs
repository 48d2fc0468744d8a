namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
	/// <summary>
	/// Enumeration of all supported color depths.
	/// </summary>
	public enum ColorDepth
	{
		/// <summary>
		/// 8-bit depth grayscale.
		/// </summary>
		Grayscale8,
		/// <summary>
		/// 16-bit depth grayscale.
		/// </summary>
		Grayscale16,
		/// <summary>
		/// 24-bit depth RGB.
		/// </summary>
		Rgb24,
		/// <summary>
		/// 32-bit depth RGBA.
		/// </summary>
		Rgba32,
		/// <summary>
		/// 48-bit depth RGB
		/// </summary>
		Rgb48,
        /// <summary>
        /// 64-bit depth RGBA
        /// </summary>
        Rgba64
	}
}
