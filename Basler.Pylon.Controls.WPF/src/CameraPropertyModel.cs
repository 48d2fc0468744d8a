/*
 * Builds the static interface and property data shown for one camera, all in the constructor. The
 * device type from the camera's info selects an icon file and a localized interface name for GigE,
 * USB, Camera Link or anything else, and the icon is loaded from the WPF assembly's Resources
 * folder. The property list comes from CameraPropertyFilter, and the vendor name is taken from
 * that filtered list. Nothing is recomputed later, so a change in the camera's info is not
 * reflected until a new instance is built.
 */
namespace Basler.Pylon.Controls.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Basler.Pylon.Controls.Common.Cameras;
    using Basler.Pylon.Controls.Common.Properties;

    /// <summary>
    /// A camera property selector.
    /// </summary>
    public class CameraPropertyModel : ICameraPropertyModel
    {
        /// <summary>
        /// Initializes a new instance of the CameraPropertyModel class with the specified camera instance.
        /// </summary>
        /// <param name="camera">The camera instance to use.</param>
        public CameraPropertyModel(ICamera camera)
        {
            String iconName;
            //Resolve device type.
            string deviceInterfaceType = camera.CameraInfo[CameraInfoKey.DeviceType];
            // Each known type sets both the icon and the name; any other value, including null,
            // falls to the unspecified pair.
            if (deviceInterfaceType == DeviceType.GigE)
            {
                iconName = "GigE_Plug.png";
                this.InterfaceName = Basler.Pylon.Controls.Common.Properties.Resources.InterfaceEthernet;
            }
            else if (deviceInterfaceType == DeviceType.Usb)
            {
                iconName = "USB3_Plug.png";
                this.InterfaceName = Basler.Pylon.Controls.Common.Properties.Resources.InterfaceUSB3;
            }
            else if (deviceInterfaceType == DeviceType.CameraLink)
            {
                iconName = "CL_Plug.png";
                this.InterfaceName = Basler.Pylon.Controls.Common.Properties.Resources.InterfaceCamLink;
            }
            else
            {
                iconName = "icon_unspecified_interface.png";
                this.InterfaceName = Basler.Pylon.Controls.Common.Properties.Resources.InterfaceUnspecified;
            }

            if (!String.IsNullOrEmpty(iconName))
            {
                // The image is loaded once here and kept, unlike CameraModel.DisplayIcon, which
                // builds a new image on each read.
                var interfaceIcon = new BitmapImage();
                interfaceIcon.BeginInit();
                interfaceIcon.UriSource = new Uri("pack://application:,,,/Basler.Pylon.Controls.WPF;component/Resources/" + iconName);
                interfaceIcon.EndInit();

                this.InterfaceIcon = interfaceIcon;
            }

            // Filter advanced camera properties.
            this.Properties = CameraPropertyFilter.Filter(camera.CameraInfo[CameraInfoKey.DeviceType], camera.CameraInfo);

            // SingleOrDefault throws if the filter returns two properties with this name; with
            // none, VendorName stays null.
            var prop = this.Properties.SingleOrDefault(x => x.Name == CameraInfoKey.VendorName);
            if (prop != null)
            {
                this.VendorName = prop.Value;
            }
        }

        /// <summary>
        /// Gets interface icon.
        /// </summary>
        public ImageSource InterfaceIcon { get; private set; }

        /// <summary>
        /// Gets interface name.
        /// </summary>
        public string InterfaceName { get; private set; }
        
        /// <summary>
        /// Gets camera vendor name.
        /// </summary>
        public string VendorName { get; private set; }

        /// <summary>
        /// Gets camera properties.
        /// </summary>
        public IList<IProperty> Properties { get; private set; }
    }
}
