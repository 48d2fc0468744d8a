/*
 * Carries the URI of the video to open into VideoDocumentFactory.
 */
using ElveDex.Common.Services;
using System;

namespace ElveDex.VideoPlayer.UI.Services
{
	public class VideoDocumentFactoryParameters : IDocumentFactoryParameters
	{
		public VideoDocumentFactoryParameters (Uri uri)
		{
			Uri = uri;
		}

		public Uri Uri
		{
			get;
		}
	}
}
