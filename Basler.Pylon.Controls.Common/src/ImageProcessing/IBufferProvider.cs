using System;

namespace Basler.Pylon.Controls.Common.ImageProcessing {
	/// <summary>
	/// Provides access to buffers.
	/// </summary>
	internal interface IBufferProvider : IDisposable {

		/// <summary>
		/// Returns a buffer of specified length.
		/// The existing buffer can be safely disposed or reused to create the new one.
		/// </summary>
		/// <param name="size">A minimal length of buffer.</param>
		/// <returns>The buffer.</returns>
		byte[] GetBuffer( long size );
	}
}
