/*
 * Wraps the calibration root element, which holds at most one scale child and carries a name and a
 * GUID identifier as attributes. When child elements are resolved, a child named
 * ScaleElement.ElementName is passed to ScaleElement.ResolveScale, so it appears as its concrete
 * scale kind. Any other child falls back to the base resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElveDex.Imaging.FileFormats.OpenXml.Calibration
{
    public sealed class CalibrationElement : MvisxRootElement
    {
        public static readonly XName ElementName = MvisxNamespaces.Calibration + "Calibration";

        public const string DefaultPrefix = "c";

        public CalibrationElement(XElement element)
            : base(element)
        {
        }

        public CalibrationElement()
            : this(CreateNewElementWithPrefix(ElementName, DefaultPrefix))
        {
        }

        public ScaleElement Scale
        {
            // SingleOrDefault returns null when there is no scale child and throws when there are
            // several.
            get { return Elements<ScaleElement>().SingleOrDefault(); }
            set
            {
                // The old scale is removed before the new one is appended, so the getter's
                // SingleOrDefault still finds only one child.
                var oldValue = this.Scale;
                if (oldValue != null)
                {
                    oldValue.Remove();
                }

                this.AppendChild(value);
            }
        }

        public string CalibrationName
        {
            get { return (string)GetAttribute(MvisxNamespaces.Calibration + "Name"); }
            set { SetAttributeValue(MvisxNamespaces.Calibration + "Name", value); }
        }

        public Guid? Id
        {
            get { return (Guid?)GetAttribute(MvisxNamespaces.Calibration + "Id"); }
            // The "D" format writes the GUID as 32 hex digits in hyphenated groups.
            set { SetAttributeValue(MvisxNamespaces.Calibration + "Id", value.HasValue ? value.Value.ToString("D") : null); }
        }

        protected override MvisxElement ResolveElementOverride(XElement element)
        {
            if (element.Name == ScaleElement.ElementName)
            {
                return ScaleElement.ResolveScale(element);
            }

            return base.ResolveElementOverride(element);
        }
    }
}
