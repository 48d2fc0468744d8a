using System;

namespace Basler.Pylon.Controls.Common.ErrorHandling
{
	/// <summary>
	/// Interface for error handling. 
	/// </summary>
	public interface IErrorHandler
	{
		/// <summary>
		/// Handle exception. 
		/// </summary>
		/// <param name="source">Object that calls this method.</param>
		/// <param name="exception">Exception thrown in program.</param>
		void HandleError(object source, Exception exception);
	}
}
