/*
 * Creates a VideoInfoViewModel through TypeFactory, either from an open document's view model or
 * from a URI's local path. Both overloads return null for null input. CanGetInfoByUri is always
 * true, so the URI overload is available.
 */
using Catel.IoC;
using ElveDex.Common.Services.Shell;
using ElveDex.VideoPlayer.UI.ViewModels;
using System;

namespace ElveDex.VideoPlayer.UI.Services
{
	public class VideoInfoProvider : IInfoProvider
	{
		public Catel.MVVM.ViewModelBase GetInfo (Catel.MVVM.ViewModelBase documentViewModel)
		{
			if (documentViewModel == null)
			{
				return null;
			}

			return TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<VideoInfoViewModel> (documentViewModel);
		}

		public Catel.MVVM.ViewModelBase GetInfo (Uri uri)
		{
			if (uri == null)
			{
				return null;
			}

			return TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion <VideoInfoViewModel> (uri.LocalPath);
		}

		public bool CanGetInfoByUri
		{
			get
			{
				return true;
			}
		}
	}
}
