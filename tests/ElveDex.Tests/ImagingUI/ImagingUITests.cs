using System.Collections.Generic;
using Catel.Services;
using ElveDex.Imaging.UI.Resources;
using ElveDex.Imaging.UI.Services;
using ElveDex.Imaging.UI.ViewModels;
using Xunit;

namespace ElveDex.Tests.ImagingUI
{
    // The editor, the panes, the ribbon and the report service (whose constructor loads the
    // measurement models) need PresentationCore, which Mono lacks: these tests cover the image
    // URI that the shell opens a document from and the texts that the save and open dialogs read.
    public class ImagingUITests
    {
        [Fact]
        public void Save_and_open_dialog_texts_come_from_the_resources_of_this_assembly()
        {
            var language = new LanguageService();

            // The Save As view model reads the filter text by key, the view through the Designer class.
            Assert.Equal(SaveFile.FileType_Png, language.GetString("ElveDex.Imaging.UI:SaveFile:FileType_Png"));
            Assert.Equal("Portable Network Graphics (*.png)", SaveFile.FileType_Png);
            // The module registers the open-file filters under "<assembly>:OpenFile:<key>".
            Assert.NotNull(language.GetString("ElveDex.Imaging.UI:OpenFile:AllImageFiles"));
        }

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
