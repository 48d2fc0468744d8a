using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using Catel.Runtime.Serialization;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    /// <summary>
    /// Base class for elementary geometric shape
    /// </summary>
    public abstract class GraphicPrimitiveModelBase : SavableModelBase<GraphicPrimitiveModelBase>, IEquatable<GraphicPrimitiveModelBase>, ITwoStatesSelectable
    {
        #region Fields

        /// <summary>
        /// This default is evaluated once for the whole type, so the constructor assigns a fresh
        /// Guid to keep ids unique per instance.
        /// </summary>
        public static readonly PropertyData IdProperty = RegisterProperty("Id", typeof (Guid), Guid.NewGuid());

        /// <summary>
        /// Font size property
        /// </summary>
        public static readonly PropertyData FontSizeProperty = RegisterProperty("FontSize", typeof (double), 14.0);

        /// <summary>
        /// Font weight
        /// </summary>
        public static readonly PropertyData FontWeightProperty = RegisterProperty("FontWeight", typeof (FontWeight),
            FontWeights.Normal);

        /// <summary>
        /// Font family property
        /// </summary>
        public static readonly PropertyData FontFamilyProperty = RegisterProperty("FontFamily", typeof (FontFamily),
            new FontFamily("Segoe UI"));

        /// <summary>
        /// Color property
        /// </summary>
        public static readonly PropertyData ColorProperty = RegisterProperty("Color", typeof (Color), Colors.Black);
        
        /// <summary>
        /// Stroke width property
        /// </summary>
        public static readonly PropertyData StrokeWidthProperty = RegisterProperty("StrokeWidth", typeof (double), 1.0);
       
        /// <summary>
        /// Is in primary selection property
        /// </summary>
        public static readonly PropertyData IsPrimarySelectionProperty = RegisterProperty("IsPrimarySelection", typeof (bool));

        /// <summary>
        /// Is in secondary selection property
        /// </summary>
        public static readonly PropertyData IsSecondarySelectionProperty = RegisterProperty("IsSecondarySelection", typeof(bool));

        /// <summary>
        /// Is in edit mode property
        /// </summary>
        public static readonly PropertyData IsInEditModeProperty = RegisterProperty("IsInEditMode", typeof(bool));

        /// <summary>
        /// Is visible property
        /// </summary>
        public static readonly PropertyData VisibleProperty = RegisterProperty("Visible", typeof(bool), true);

        /// <summary>
        /// Color values for serializing color
        /// </summary>
        private byte[] colorValues = { Colors.Black.A, Colors.Black.R, Colors.Black.G, Colors.Black.B };

        /// <summary>
        /// Not a registered property, so it is neither stored with the model nor reported through
        /// change notification.
        /// </summary>
        private bool canBeSelected = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicPrimitiveModelBase"/> class.
        /// </summary>
        protected GraphicPrimitiveModelBase()
        {
            // Ids must differ because equality and hashing use only Id. The deserializing
            // constructor does not run this line, so the stored Id is kept.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicPrimitiveModelBase"/> class.
        /// </summary>
        protected GraphicPrimitiveModelBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets primitive's id
        /// </summary>
        public Guid Id
        {
            get
            {
                return GetValue<Guid>(IdProperty);
            }
            set
            {
                SetValue(IdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets font size
        /// </summary>
        public double FontSize
        {
            get { return GetValue<double>(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public Type ControlType
        {
            get
            {
                return GetType();
            }
        }

        /// <summary>
        /// Gets or sets font weight
        /// </summary>
        public FontWeight FontWeight
        {
            get
            { return GetValue<FontWeight>(FontWeightProperty); }
            set
            { SetValue(FontWeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets font family
        /// </summary>
        public FontFamily FontFamily
        {
            get
            { return GetValue<FontFamily>(FontFamilyProperty); }
            set
            { SetValue(FontFamilyProperty, value); }
        }
        
        /// <summary>
        /// Setting Color also mirrors it into colorValues in A, R, G, B order, because Color is
        /// persisted through ColorValues.
        /// </summary>
        public Color Color 
        {
            get { return GetValue<Color>(ColorProperty); }
            set
            {
                SetValue(ColorProperty, value);

                colorValues[0] = value.A;
                colorValues[1] = value.R;
                colorValues[2] = value.G;
                colorValues[3] = value.B;
            }
        }

        /// <summary>
        /// Stroke width
        /// </summary>
        public double StrokeWidth
        {
            get { return GetValue<double>(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }

        /// <summary>
        /// Is in primary selection
        /// </summary>
        public bool IsPrimarySelection
        {
            get
            {
                return GetValue<bool>(IsPrimarySelectionProperty);
            }
            // Assignments are silently ignored while CanBeSelected is false, so a hidden or locked
            // shape cannot become selected.
            set
            {
                if (CanBeSelected)
                {
                    SetValue(IsPrimarySelectionProperty, value);
                }
            }
        }

        /// <summary>
        /// Is in secondary selection
        /// </summary>
        public bool IsSecondarySelection
        {
            get
            {
                return GetValue<bool>(IsSecondarySelectionProperty);
            }
            set
            {
                if (CanBeSelected)
                {
                    SetValue(IsSecondarySelectionProperty, value);
                }
            }
        }

        public bool CanBeSelected
        {
            get
            {
                return canBeSelected && Visible;
            }
            // Selection is cleared before the flag is lowered; in the other order the guarded
            // setters would ignore the clear and leave a stale selection.
            set
            {
                if (!value)
                {
                    IsPrimarySelection = false;
                    IsSecondarySelection = false;
                }
                canBeSelected = value;
            }
        }
        
        public bool IsInEditMode
        {
            get { return GetValue<bool>(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        public bool Visible
        {
            get
            {
                return GetValue<bool>(VisibleProperty);
            }
            // Hiding a shape also makes it unselectable and drops any selection, and showing it
            // makes it selectable again.
            set
            {
                CanBeSelected = value;
                SetValue(VisibleProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Color values required for color serialization
        /// </summary>
        [IncludeInSerialization]
        public byte[] ColorValues
        {
            get
            {
                return colorValues;
            }
            // The array must hold at least four bytes in A, R, G, B order; a shorter array throws
            // here. The array is stored by reference, and the Color setter then writes the same
            // values back into it.
            set
            {
                colorValues = value;
                Color = Color.FromArgb(colorValues[0], colorValues[1], colorValues[2], colorValues[3]);
            }
        }

        #region Methods

        /// <summary>
        /// Checks whether 2 graphic primitive objects are equal by Id
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

             var primitive = obj as GraphicPrimitiveModelBase;
            if (primitive == null)
                return false;
            else
                return Equals(primitive);
        }

        /// <summary>
        /// Hashing by Id alone matches Equals, so shapes can serve as dictionary or set keys while
        /// their geometry changes.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        /// <summary>
        /// Checks whether 2 primitives are equal by their Ids.
        /// </summary>
        public bool Equals(GraphicPrimitiveModelBase other)
        {
            if (other == null)
                return false;
            return (Id.Equals(other.Id));
        }

        public abstract void MoveTo(Point p);
        public abstract Point GetLeftTop();
        public abstract bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams);
        public abstract void Transform(Matrix m);
        #endregion

    }
}
