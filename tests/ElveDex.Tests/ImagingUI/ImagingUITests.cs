using System.Collections.Generic;
using ElveDex.Imaging.UI.Services;
using ElveDex.Imaging.UI.ViewModels;
using Xunit;

namespace ElveDex.Tests.ImagingUI
{
    // The editor, the panes, the ribbon and the report service (whose constructor loads the
    // measurement models) need PresentationCore, which Mono lacks: this test covers the image
    // URI that the shell opens a document from.
    public class ImagingUITests
    {
        [Theory]
        // A new image keeps its flag; a scale too small to write reads back as 1.
        [InlineData(true, 0.005, 1.0)]
        // An image that is not new writes no flag; a real scale is kept.
        [InlineData(false, 2.5, 2.5)]
        public void Image_uri_carries_the_new_flag_and_the_scale_to_the_document_factory(bool isNew, double scale, double expectedScale)
        {
            var provider = new ImageUriProvider();

            var uri = provider.GenerateUri("/data/cells.tif", new Dictionary<string, object> { { "isnew", isNew }, { "scale", scale } });
            var parameters = (ImageDocumentFactoryParameters)provider.ParseUri(uri);

            Assert.Equal("image", uri.Scheme);
            Assert.Equal("/data/cells.tif", parameters.Uri.LocalPath);
            Assert.Equal(isNew, parameters.IsNew);
            Assert.Equal(expectedScale, parameters.Scale);
        }
    }
}
