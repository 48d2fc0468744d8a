/*
 * Holds the display settings of a scale bar overlay as Catel registered properties with defaults:
 * visibility, tick layout, length restriction, colors and font. Each color and the font weight
 * exists twice, as a typed property marked XmlIgnore and as a string or int twin that XML
 * serialization keeps. Each setter writes its twin so the two stay in step, and the equality check
 * in the twin's setter ends the back-and-forth between them. A change to IsVisible is passed on
 * through the IsVisibleChanged event.
 */
using System;
using System.Resources;
using System.Windows.Media;
using Catel.Data;
using System.Windows;
using ElveDex.Common.Controls;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public class ScaleBarModel : SavableModelBase<ScaleBarModel>, IImageExtraInfoUIElement
    {

        #region Constructors

        public ScaleBarModel() { }

        protected ScaleBarModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        #endregion

        #region Events

        /// <summary>
        /// Raised after IsVisible changes, with this model as sender and empty args, through the
        /// callback registered on IsVisibleProperty.
        /// </summary>
        public event EventHandler IsVisibleChanged;

        #endregion

        #region Properties

        public bool IsVisible
        {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public double[] Tickmarks
        {
            get { return GetValue<double[]>(TickmarksProperty); }
            set { SetValue(TickmarksProperty, value); }
        }

        public double ScaleBarLengthRestriction
        {
            get { return GetValue<double>(ScaleBarLengthRestrictionProperty); }
            set { SetValue(ScaleBarLengthRestrictionProperty, value); }
        }

        public LengthRestrictionType ScaleBarLengthRestrictionType
        {
            get { return GetValue<LengthRestrictionType>(ScaleBarLengthRestrictionTypeProperty); }
            set { SetValue(ScaleBarLengthRestrictionTypeProperty, value); }
        }

        public float TickWidth
        {
            get { return GetValue<float>(TickWidthProperty); }
            set { SetValue(TickWidthProperty, value); }
        }

        public float TickHeight
        {
            get { return GetValue<float>(TickHeightProperty); }
            set { SetValue(TickHeightProperty, value); }
        }

        public float TickBorderWidth
        {
            get { return GetValue<float>(TickBorderWidthProperty); }
            set { SetValue(TickBorderWidthProperty, value); }
        }

        /// <summary>
        /// XmlIgnore keeps the Color out of XML output; LabelColorString carries its value instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Color LabelColor
        {
            get { return GetValue<System.Windows.Media.Color>(LabelColorProperty); }
            set
            {
                SetValue(LabelColorProperty, value);
                // Writes the text form, for example "#FF000000" for Colors.Black. This triggers
                // the string setter, which parses the text back and sets LabelColor a second time;
                // that second pass stops at the string setter's equality check.
                LabelColorString = value.ToString();
            }
        }
        public string LabelColorString
        {
            get { return GetValue<string>(LabelColorStringProperty); }
            set
            {
                // This guard ends the mutual calls with LabelColor. Setting null stores null and
                // applies the Black default, and the LabelColor setter then replaces null with
                // "#FF000000", so the string ends up non-null.
                if (LabelColorString == value)
                    return;
                SetValue(LabelColorStringProperty, value);
                // The text is stored before it is parsed, so text that ColorConverter cannot read
                // throws here after the stored string has already changed.
                LabelColor = value != null ? (Color)ColorConverter.ConvertFromString(value) : LabelColorProperty.GetDefaultValue<Color>();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Color Background
        {
            get { return GetValue<System.Windows.Media.Color>(BackgroundProperty); }
            set
            {
                SetValue(BackgroundProperty, value);
                BackgroundString = value.ToString();
            }
        }
        public string BackgroundString
        {
            get { return GetValue<string>(BackgroundStringProperty); }
            set
            {
                if (BackgroundString == value)
                    return;
                SetValue(BackgroundStringProperty, value);
                // Works the same round trip as LabelColorString, but a null string falls back to
                // the White default.
                Background = value != null ? (Color)ColorConverter.ConvertFromString(value) : BackgroundProperty.GetDefaultValue<Color>();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.Media.Color Foreground
        {
            get { return GetValue<System.Windows.Media.Color>(ForegroundProperty); }
            set
            {
                SetValue(ForegroundProperty, value);
                ForegroundString = value.ToString();
            }
        }
        public string ForegroundString
        {
            get { return GetValue<string>(ForegroundStringProperty); }
            set
            {
                if (ForegroundString == value)
                    return;
                SetValue(ForegroundStringProperty, value);
                // A null string falls back to the Black default, as with LabelColorString.
                Foreground = value != null ? (Color)ColorConverter.ConvertFromString(value) : ForegroundProperty.GetDefaultValue<Color>();
            }
        }

        public double FontSize
        {
            get { return GetValue<double>(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public System.Windows.FontWeight FontWeight
        {
            get { return GetValue<System.Windows.FontWeight>(FontWeightProperty); }
            set 
            { 
                SetValue(FontWeightProperty, value);
                // Reads the property back after storing it and writes its OpenType weight, for
                // example 700 for FontWeights.Bold and 400 for Normal.
                FontWeightValue = FontWeight.ToOpenTypeWeight();
            }
        }
        public int FontWeightValue
        {
            get { return GetValue<int>(FontWeightValueProperty); }
            set
            {
                // Stops the recursion with FontWeight: the second call arrives with the same
                // number and returns here.
                if (FontWeightValue == value)
                    return;
                SetValue(FontWeightValueProperty, value);
                // FromOpenTypeWeight accepts weights from 1 to 999 and throws outside that range.
                FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(value);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The callback runs after the value changes and forwards to OnIsVisibleChanged, which
        /// raises the public event.
        /// </summary>
        public static readonly PropertyData IsVisibleProperty =
            RegisterProperty(
                        "IsVisible",
                        typeof(bool),
                        false,
                        (sender, args) =>
                        {
                            ScaleBarModel target = (ScaleBarModel)sender;
                            target.OnIsVisibleChanged();
                        });

        public static readonly PropertyData TickmarksProperty =
            RegisterProperty("Tickmarks", typeof(double[]), new double[] { 1, 2, 5 });

        public static readonly PropertyData ScaleBarLengthRestrictionProperty =
            RegisterProperty("ScaleBarLengthRestriction", typeof(double), 100d);

        public static readonly PropertyData ScaleBarLengthRestrictionTypeProperty =
            RegisterProperty("ScaleBarLengthRestrictionType", typeof(LengthRestrictionType), LengthRestrictionType.Maximum);

        public static readonly PropertyData TickWidthProperty =
            RegisterProperty("TickWidth", typeof(float), 1f);

        public static readonly PropertyData TickHeightProperty =
            RegisterProperty("TickHeight", typeof(float), 5f);

        public static readonly PropertyData TickBorderWidthProperty =
            RegisterProperty("TickBorderWidth", typeof(float), 1f);

        public static readonly PropertyData LabelColorProperty =
            RegisterProperty("LabelColor", typeof(System.Windows.Media.Color), System.Windows.Media.Colors.Black);
        /// <summary>
        /// This string property and the other twins below are registered without a default. Each is
        /// filled only when the setter of its typed partner runs.
        /// </summary>
        public static readonly PropertyData LabelColorStringProperty =
            RegisterProperty("LabelColorString", typeof(string));

        public static readonly PropertyData BackgroundProperty =
            RegisterProperty("Background", typeof(System.Windows.Media.Color), System.Windows.Media.Colors.White);
        public static readonly PropertyData BackgroundStringProperty =
            RegisterProperty("BackgroundString", typeof(string));

        public static readonly PropertyData ForegroundProperty =
            RegisterProperty("Foreground", typeof(System.Windows.Media.Color), System.Windows.Media.Colors.Black);
        public static readonly PropertyData ForegroundStringProperty =
            RegisterProperty("ForegroundString", typeof(string));

        public static readonly PropertyData FontSizeProperty =
            RegisterProperty("FontSize", typeof(double), 14d);

        public static readonly PropertyData FontWeightProperty =
            RegisterProperty("FontWeight", typeof(System.Windows.FontWeight), FontWeights.Normal);
        /// <summary>
        /// Has no default, unlike FontWeight; it is set from FontWeight only when the FontWeight
        /// setter runs.
        /// </summary>
        public static readonly PropertyData FontWeightValueProperty =
            RegisterProperty("FontWeightValue", typeof(int));
        #endregion

        #region Methods

        private void OnIsVisibleChanged()
        {
            // The null check skips raising the event when no handler is attached.
            if (IsVisibleChanged != null)
                IsVisibleChanged(this, EventArgs.Empty);
        }

        #endregion

    }
}
