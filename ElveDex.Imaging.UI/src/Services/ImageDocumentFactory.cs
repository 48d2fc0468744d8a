/*
 * Creates an image editor view model from parameters passed through the common document factory
 * interface, after checking that they are non-null ImageDocumentFactoryParameters.
 */
using System;
using System.Threading.Tasks;
using Catel.IoC;
using ElveDex.Common.Services;
using ElveDex.Imaging.UI.ViewModels;

namespace ElveDex.Imaging.UI.Services
{
  /// <summary>
  /// Documents factory that produces <see cref="ImageEditorViewModel"/>.
  /// </summary>
  public class ImageDocumentFactory : IDocumentFactory
  {
    public Task<object> TryCreateDocumentAsync(IDocumentFactoryParameters parameters)
    {
      if (parameters == null)
        throw new ArgumentNullException("parameters");

      var editParameters = parameters as ImageDocumentFactoryParameters;
      if (editParameters == null)
        throw new ArgumentException(string.Format("The parameters must be of type {0}.", typeof(ImageDocumentFactoryParameters)), "parameters");

      // The constructor gets the URI's local file path, the new-document flag and the scale, and
      // the type factory fills any remaining dependencies. The finished instance is wrapped in an
      // already completed task, and a null or relative Uri fails here when LocalPath is read.
      return TaskEx.FromResult<object>(TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ImageEditorViewModel>(editParameters.Uri.LocalPath, editParameters.IsNew, editParameters.Scale));
    }
  }
}
