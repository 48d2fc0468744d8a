using System;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.Common.Services.Shell;
using ElveDex.Imaging.UI.ViewModels;

namespace ElveDex.Imaging.UI.Services
{
    /// <summary>
    /// Provides information view models for opened windows.
    /// </summary>
    public class ImageInfoProvider : IInfoProvider
    {
        /// <summary>
        /// Gets the information view model.
        /// </summary>
        /// <param name="documentViewModel">An <see cref="ViewModels.ImageEditorViewModel"/>.</param>
        public ViewModelBase GetInfo(ViewModelBase documentViewModel)
        {
            // The document view model is handed to the info view model's constructor; no type
            // check is made here.
            return TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ImageInfoViewModel>(documentViewModel);
        }

        /// <summary>
        /// Gets the information view model for a file.
        /// </summary>
        /// <param name="uri">An URI.</param>
        /// <exception cref="NotSupportedException">Always thrown.</exception>
        public ViewModelBase GetInfo(Uri uri)
        {
            // Info is only available for open documents, matching CanGetInfoByUri returning false.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a value indicating whether information can be obtained by a URI.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [information can be obtained by a uri]; otherwise, <c>false</c>.
        /// </value>
        public bool CanGetInfoByUri
        {
            // Callers should test this before calling GetInfo with a URI, which always throws.
            get { return false; }
        }
    }
}
