/*
 * Describes TIFF for the shared file-type options base class and accepts both .tif and .tiff
 * extensions. It adds a Compression flag that defaults to on and is copied into the options
 * dictionary that the base class builds.
 */
using Catel.Data;
using System;
using System.Collections.Generic;

namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
    public class TiffOptionsViewModel : FileTypeOptionsViewModel
    {
        public TiffOptionsViewModel(ElveDex.Common.Services.Shell.IShellService shellService, ElveDex.Common.Settings.IPropertyBagContainer<System.Guid, string> bagContainer, IImageService imageService)
            : base(shellService, bagContainer, imageService, ".tif", ".tiff")
        {
        }

        /// <summary>
        /// This is a Catel registered property whose default is true. Its value lives in the view
        /// model's property store, and setting it goes through SetValue, which raises change
        /// notification.
        /// </summary>
        public static readonly PropertyData CompressionProperty = RegisterProperty<bool>("Compression", typeof(bool), true);

        public bool Compression
        {
            get { return GetValue<bool>(CompressionProperty); }
            set { SetValue(CompressionProperty, value); }
        }

        public override FileType FileType
        {
            get
            {
                return FileType.Tiff;
            }
        }

        public override string MimeType
        {
            get
            {
                return "image/tiff";
            }
        }
        public override IDictionary<string, object> GetOptions()
        {
            var options = base.GetOptions();
            // The indexer stores the flag as a boxed bool under "Tiff.Compression" and replaces
            // any entry with that key that the base class already added, where Add would throw.
            options["Tiff.Compression"] = Compression;
            return options;
        }
    }
}
