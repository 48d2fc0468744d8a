using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;


namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    /// <summary>
    /// Represents the MVISX VectorLayer root element.
    /// </summary>
    public class VectorLayerElement : MvisxRootElement
    {
        public const string DefaultPrefix = "vl";

        public static readonly XName ElementName = MvisxNamespaces.VectorLayer + "VectorLayer";

        public VectorLayerElement(XElement element)
            : base(element) { }

        public VectorLayerElement()
            : this(CreateNewElementWithPrefix(ElementName, "vl")) { }

        #region Properties
        /// <summary>
        /// Gets or sets a DefaultStyle element that defines a style applied by default to the child elements of a VectorLayer element.
        /// </summary>
        public DefaultStyleElement DefaultStyle
        {
            get
            {
                // SingleOrDefault throws if the document holds more than one DefaultStyle child.
                return Elements<DefaultStyleElement>().SingleOrDefault();
            }
            set
            {
                // Removing the old child first keeps at most one DefaultStyle; the new one goes
                // after the other children.
                var oldValue = DefaultStyle;
                if (oldValue != null) oldValue.Remove();
                AppendChild(value);
            }
        }

        /// <summary>
        /// Gets or sets a Graphics element that contains child elements defining graphics.
        /// </summary>
        public GraphicPrimitivesElement GraphicPrimitives
        {
            get
            {
                // SingleOrDefault throws if more than one such child exists.
                return Elements<GraphicPrimitivesElement>().SingleOrDefault();
            }
            set
            {
                // Replaces rather than adds, keeping the single-child rule the getter depends on.
                var oldValue = GraphicPrimitives;
                if (oldValue != null) oldValue.Remove();
                AppendChild(value);
            }
        }

        /// <summary>
        /// Gets or sets the Counters element.
        /// </summary>
        public CountersElement Counters
        {
            get
            {
                return Elements<CountersElement>().SingleOrDefault();
            }
            set
            {
                // Replaces rather than adds, keeping the single-child rule the getter depends on.
                var oldValue = Counters;
                if (oldValue != null) oldValue.Remove();
                AppendChild(value);
            }
        } 
        #endregion // Properties

        /// <summary>
        /// Wraps known children in their typed classes so the typed properties above can find them.
        /// </summary>
        protected override MvisxElement ResolveElementOverride(XElement element)
        {
            if (element.Name == DefaultStyleElement.ElementName)
            {
                return new DefaultStyleElement(element);
            }
            else if (element.Name == CountersElement.ElementName)
            {
                return new CountersElement(element);
            }
            else if (element.Name == GraphicPrimitivesElement.ElementName)
            {
                return new GraphicPrimitivesElement(element);
            }
            else
            {
                return base.ResolveElementOverride(element);
            }
        }
    }
}
