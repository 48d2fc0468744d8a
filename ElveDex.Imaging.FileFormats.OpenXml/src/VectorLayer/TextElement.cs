/*
 * Models a text graphic primitive with two anchor points stored as attributes and an alignment
 * that defaults to Left. The string itself lives in a child Text element rather than in an
 * attribute.
 */
using System;
using System.Xml.Linq;
using System.Windows;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    public sealed class TextElement : GraphicPrimitiveElement
    {
        public static readonly XName Type = MvisxNamespaces.VectorLayer + "text";

        public TextElement(XElement element)
            : base(element) { }

        public TextElement()
            : this(CreateNewElement()) { }

        public Point Point1
        {
            get { return GetPointFromAttribute("Point1"); }
            set { SetPointToAttribute("Point1", value); }
        }

        public Point Point2
        {
            get { return GetPointFromAttribute("Point2"); }
            set { SetPointToAttribute("Point2", value); }
        }

        public string Text
        {
            get
            {
                // Only the first child named Text is read. With no such child the text is null,
                // not empty.
                var text = XElement.Element(MvisxNamespaces.VectorLayer + "Text");
                return text == null ? null : text.Value;
            }

            set
            {
                var element = XElement.Element(MvisxNamespaces.VectorLayer + "Text");
                // The child is created on the first assignment and reused afterwards, so repeated
                // sets never add a second Text element.
                if (element == null)
                {
                    element = new XElement(MvisxNamespaces.VectorLayer + "Text");
                    XElement.Add(element);
                }

                // xml:space set to preserve tells XML readers to keep leading, trailing and
                // repeated whitespace in the text.
                element.SetAttributeValue(XNamespace.Xml + "space", "preserve");
                element.SetValue(value);
            }
        }

        public TextAlignment Alignment
        {
            get { return GetAttribute(MvisxNamespaces.VectorLayer + "Alignment").ToEnum<TextAlignment>() ?? TextAlignment.Left; }
            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "Alignment", value); }
        }

        private static XElement CreateNewElement()
        {
            return CreateNewElementWithType(ElementName, Type, "vl");
        }
    }
}
