/*
 * Base class for image layers, holding the attributes that bitmap and vector layers share: a file
 * reference, a visibility flag and a display name. The constructor overloads pass existing or new
 * element content straight to MvisxElement.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public abstract class LayerElement : MvisxElement
  {
    protected LayerElement(XElement element) : base(element)
    {
    }

    protected LayerElement(XName name) : base(name)
    {
    }

    protected LayerElement(XName name, IEnumerable<MvisxObject> children) : base(name, children)
    {
    }

    protected LayerElement(XName name, params MvisxObject[] children) : base(name, children)
    {
    }

    protected LayerElement(MvisxElement element) : base(element)
    {
    }

    public string FileRef
    {
      get { return (string) GetAttribute(MvisxNamespaces.ImageVersion + "FileRef"); }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "FileRef", value); }
    }

    public bool Visible
    {
      // An absent Visible attribute reads as true, so a layer counts as visible unless it is
      // marked otherwise.
      get { return (bool?) GetAttribute(MvisxNamespaces.ImageVersion + "Visible") ?? true; }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "Visible", value); }
    }

    public string FriendlyName
    {
      get { return (string) GetAttribute(MvisxNamespaces.ImageVersion + "FriendlyName"); }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "FriendlyName", value); }
    }
  }
}
