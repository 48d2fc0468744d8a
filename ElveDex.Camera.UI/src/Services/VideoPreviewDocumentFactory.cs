/*
 * Builds a video preview view model for a document URI by finding the available camera whose
 * serial number equals the URI's LocalPath. A URI with no match yields a completed task with a
 * null result. Missing or wrongly typed parameters throw before any lookup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Catel.IoC;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Services;
using ElveDex.Common.Services;

namespace ElveDex.Camera.UI.Services
{
    public class VideoPreviewDocumentFactory : IDocumentFactory
    {
        private readonly ICameraAggregatorService cameraAggregatorService;

        public VideoPreviewDocumentFactory(ICameraAggregatorService cameraAggregatorService)
        {
            this.cameraAggregatorService = cameraAggregatorService;
        }

        public Task<object> TryCreateDocumentAsync(IDocumentFactoryParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            if (parameters is VideoPreviewDocumentFactoryParameters == false)
            {
                throw new ArgumentException($"The parameters must be of type {typeof(VideoPreviewDocumentFactoryParameters)}.", nameof(parameters));
            }

            // FirstOrDefault takes the first camera with that serial number, using ordinal string
            // equality, and gives null if none matches.
            ICamera camera = cameraAggregatorService.AvailableCameras.FirstOrDefault(c => (c.SerialNumber == parameters.Uri.LocalPath));

            return TaskEx.FromResult(this.CreateDocumentViewModel(camera));
        }

        private object CreateDocumentViewModel(ICamera camera)
        {
            if (camera == null)
            {
                return null;
            }

            // Catel's TypeFactory passes the camera as a constructor argument and resolves the
            // remaining constructor parameters from its dependency container.
            var viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ViewModels.VideoPreviewPanelViewModel>(camera);

            return viewModel;
        }
    }

    /// <summary>
    /// Carries only the URI. The factory rejects any other IDocumentFactoryParameters type.
    /// </summary>
    public class VideoPreviewDocumentFactoryParameters : IDocumentFactoryParameters
    {
        public VideoPreviewDocumentFactoryParameters(Uri uri)
        {
            this.Uri = uri;
        }

        public Uri Uri { get; }
    }
}
