/*
 * Exposes font, stroke and hidden-label settings as optional attributes in the vector layer
 * namespace on an element. Each getter reads its attribute and falls back when it is absent: no
 * font family, normal weight and style, a black stroke one unit wide, and nothing hidden. Setters
 * write the value back as text, and the font family setter removes the attribute when given null.
 */
using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using ElveDex.Imaging.FileFormats.OpenXml.Packaging;

namespace ElveDex.Imaging.FileFormats.OpenXml.VectorLayer
{
    /// <summary>
    /// An element that has standard styling.
    /// </summary>
    public abstract class StyledElement : MvisxElement
    {
        #region Constructors

        protected StyledElement(XElement element)
            : base(element) { }

        protected StyledElement(XName name)
            : base(name) { }

        protected StyledElement(XName name, IEnumerable<MvisxObject> children)
            : base(name, children) { }

        /// <summary>
        /// Creates new element potencially with children.
        /// </summary>
        /// <param name="name">element name</param>
        /// <param name="children">child items</param>
        protected StyledElement(XName name, params MvisxObject[] children)
            : base(name, children) { }

        protected StyledElement(MvisxElement element)
            : base(element) { }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a FontFamily the identifies fonts used to render text.
        /// </summary>
        public FontFamily FontFamily
        {
            get
            {
                var value = GetAttribute(MvisxNamespaces.VectorLayer + "FontFamily");
                return value == null ? null : new FontFamily(value.Value);
            }

            set
            {
                // A family with no Source has no name to store, so it clears the attribute just as
                // null does.
                if (value != null && value.Source != null)
                {
                    SetAttributeValue(MvisxNamespaces.VectorLayer + "FontFamily", value.Source);
                }
                else
                {
                    RemoveAttribute(MvisxNamespaces.VectorLayer + "FontFamily");
                }
            }
        }

        /// <summary>
        /// Gets or sets a font size. 
        /// </summary>
        public double? FontSize
        {
            get { return (double?)GetAttribute(MvisxNamespaces.VectorLayer + "FontSize"); }
            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "FontSize", value); }
        }

        /// <summary>
        /// Gets or sets the weight of the typeface.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                var attribute = GetAttribute(MvisxNamespaces.VectorLayer + "FontWeight");
                // Weights are stored as OpenType numbers, so Bold is kept as 700 and read back
                // through FromOpenTypeWeight.
                return attribute == null ? FontWeights.Normal : FontWeight.FromOpenTypeWeight((int)attribute);
            }

            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "FontWeight", value.ToOpenTypeWeight()); }
        }

        /// <summary>
        /// Gets or sets the style, such as italic or oblique, of text.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                var attribute = GetAttribute(MvisxNamespaces.VectorLayer + "FontStyle");
                // An absent attribute counts as Normal. Any stored text other than the three names
                // below makes the getter throw rather than guess.
                var text = attribute != null ? (string)attribute : "Normal";
                switch (text)
                {
                    case "Italic": return FontStyles.Italic;
                    case "Oblique": return FontStyles.Oblique;
                    case "Normal": return FontStyles.Normal;
                    default: throw new InvalidOperationException("Invalid font style: " + text + ".");
                }
            }

            // ToString gives Italic, Oblique or Normal for the three standard styles, which are
            // the names the getter accepts.
            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "FontStyle", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the color used to render strokes.
        /// </summary>
        public Color StrokeColor
        {
            get
            {
                var text = GetAttribute(MvisxNamespaces.VectorLayer + "StrokeColor");
                // The WPF color converter parses the text, so both named colors and hex forms read
                // back. An absent value means black.
                return text == null ? Colors.Black : (Color)ColorConverter.ConvertFromString((string)text);
            }

            // Color.ToString writes the hex form with alpha first, so opaque red is stored as
            // #FFFF0000.
            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "StrokeColor", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the width of a stroke.
        /// </summary>
        public double StrokeWidth
        {
            get
            {
                var text = GetAttribute(MvisxNamespaces.VectorLayer + "StrokeWidth");
                double result;
                // Missing and unparsable text both fall back to a width of 1.0. Parsing uses the
                // invariant culture to match the setter, so 2.5 is stored as "2.5" in every
                // locale.
                return text == null || !Double.TryParse((string)text, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out result)
                    ? 1.0
                    : result;
            }

            set { SetAttributeValue(MvisxNamespaces.VectorLayer + "StrokeWidth", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets label items that should be hidden.
        /// </summary>
        public LabelItems HiddenLabelItems
        {
            get
            {
                var text = (string)GetAttribute(MvisxNamespaces.VectorLayer + "HiddenLabelItems");
                if (text == null) return LabelItems.None;

                var result = LabelItems.None;
                // The attribute holds space-separated enum names. Tokens that fail to parse,
                // including empty ones from doubled spaces, are skipped, so the recognised names
                // still set their flags.
                foreach (var item in text.Split(' '))
                {
                    LabelItems temp;
                    if (Enum.TryParse(item, out temp))
                    {
                        result |= temp;
                    }
                }
                return result;
            }

            set
            {
                // None clears the attribute instead of writing an empty list.
                if (value == LabelItems.None)
                {
                    SetAttributeValue(MvisxNamespaces.VectorLayer + "HiddenLabelItems", null);
                }
                else
                {
                    // HasFlag is true for every value whose bits all lie in value, so None and any
                    // defined combination also match. The getter ORs the names back together, so
                    // these extras leave the read-back flags unchanged.
                    var names = ((LabelItems[])Enum.GetValues(typeof(LabelItems))).Where(x => value.HasFlag(x));
                    SetAttributeValue(MvisxNamespaces.VectorLayer + "HiddenLabelItems", String.Join(" ", names));
                }
            }
        }

        #endregion // Properties
    }
}
