/*
 * Builds the document view model for a video. It rejects null or wrongly typed parameters with
 * exceptions, then creates a VideoPlayerViewModel through Catel's TypeFactory from the URI's local
 * path.
 */
using Catel.IoC;
using ElveDex.Common.Services;
using ElveDex.VideoPlayer.UI.ViewModels;
using System;
using System.Threading.Tasks;

namespace ElveDex.VideoPlayer.UI.Services
{
	public class VideoDocumentFactory : IDocumentFactory
	{
		public Task<object> TryCreateDocumentAsync (IDocumentFactoryParameters parameters)
		{
			if (parameters == null)
			{
				throw new ArgumentNullException (nameof (parameters));
			}
			if (!(parameters is VideoDocumentFactoryParameters))
			{
				throw new ArgumentException (string.Format ("The parameters must be of type {0}.", typeof(VideoDocumentFactoryParameters)), nameof (parameters));
			}

			// The local path is the one explicit constructor argument, and TypeFactory fills the
			// remaining constructor parameters. The returned task is already completed.
			return TaskEx.FromResult (TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion (typeof(VideoPlayerViewModel), parameters.Uri.LocalPath));
		}
	}
}
