/*
 * Wraps the ImageVersion root element, which holds a Layers child, a Calibration child and
 * creation metadata attributes. The property setters keep at most one of each child. The resolver
 * override turns Layers and Calibration child elements into their typed wrappers, which the
 * getters then find through Elements<T>().
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.ImageVersion
{
  public sealed class ImageVersionElement : MvisxRootElement
  {
    #region Xml constants

    public new static readonly XName ElementName = MvisxNamespaces.ImageVersion + "ImageVersion";

    #endregion

    public ImageVersionElement(XElement element) : base(element)
    {
    }

    /// <summary>
    /// New roots are built by CreateNewElementWithPrefix with the prefix iv.
    /// </summary>
    public ImageVersionElement() : this(CreateNewElementWithPrefix(ElementName, "iv"))
    {
    }

    public LayersElement Layers
    {
      get { return Elements<LayersElement>().SingleOrDefault(); }
      // Removes any existing Layers child before appending the new one, because the getter's
      // SingleOrDefault would throw if two were present.
      set
      {
        var oldValue = Layers;
        if (oldValue != null)
          oldValue.Remove();

        AppendChild(value);
      }
    }

    public CalibrationElement Calibration
    {
      get { return Elements<CalibrationElement>().SingleOrDefault(); }
      set
      {
        var oldValue = Calibration;
        if (oldValue != null)
          oldValue.Remove();

        AppendChild(value);
      }
    }

    public DateTimeOffset CreatedOn
    {
      // Unlike the nullable casts with defaults used elsewhere, this getter has no fallback value
      // for a missing CreatedOn attribute.
      get { return (DateTimeOffset) GetAttribute(MvisxNamespaces.ImageVersion + "CreatedOn"); }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "CreatedOn", value); }
    }

    public string CreatedBy
    {
      get { return (string)GetAttribute(MvisxNamespaces.ImageVersion + "CreatedBy"); }
      set { SetAttributeValue(MvisxNamespaces.ImageVersion + "CreatedBy", value); }
    }

    #region Overrides of MvisxElement

    protected override MvisxElement ResolveElementOverride(XElement element)
    {
      if (element.Name == LayersElement.ElementName)
        return new LayersElement(element);
      if (element.Name == CalibrationElement.ElementName)
        return new CalibrationElement(element);

      return base.ResolveElementOverride(element);
    }

    #endregion
  }
}
