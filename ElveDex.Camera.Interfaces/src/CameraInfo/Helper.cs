/*
 * Builds a list of camera descriptions from a Deflate-compressed XML resource embedded in the
 * calling assembly, turning each child element of the document root into one CameraInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace ElveDex.Camera.Interfaces.CameraInfo
{
    public class Helper
    {
        public static IEnumerable<CameraInfo> ReadFromResource(string resourceName)
        {
            // The resource is looked up in the assembly that called this method, not in the
            // assembly that defines Helper.
            using (Stream input = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
            using (var stream = new DeflateStream(input, CompressionMode.Decompress))
            {
                XDocument doc = XDocument.Load(stream);

                if (doc.Root == null || !doc.Root.Elements().Any())
                    return new CameraInfo[0];

                // ToArray runs the projection before the streams are disposed. A missing vid, pid
                // or displayname attribute throws a NullReferenceException.
                return doc.Root.Elements().Select(x => new CameraInfo
                {
                    Vid = int.Parse(x.Attribute("vid").Value, NumberStyles.AllowHexSpecifier),
                    Pid = int.Parse(x.Attribute("pid").Value, NumberStyles.AllowHexSpecifier),
                    DisplayName = x.Attribute("displayname").Value,
                    ModelName = x.Attribute("modelname") != null ? x.Attribute("modelname").Value : null,
                    Enabled = (x.Attribute("enabled") == null || bool.Parse(x.Attribute("enabled").Value)),
                }).ToArray();
            }
        }

    }
}
