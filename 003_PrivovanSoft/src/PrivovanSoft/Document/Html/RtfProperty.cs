/*
 * Defines named, typed shape properties and a shared set of them. An abstract base exposes every
 * value kind (bool, int, fixed, color, string, array, points, picture) through As* properties that
 * forward to virtual getters and setters. The subclasses shown override only the kinds they store
 * or can convert, so other accessors read back false, 0, Color.Empty, an empty string or null and
 * ignore writes. RenderValue writes the value as text into a StringBuilder. A static constructor
 * creates one instance per known name, with its default where given, and then indexes all of them
 * by name in staticProperties through reflection.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Reflection;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Base of all property kinds; a subclass sets type in its constructor and overrides the
    /// accessors and RenderValue for what it holds.
    /// </summary>
    internal abstract class RtfProperty
    {
        /// <summary>
        /// readonly fixes only the reference; the As* setters still change the value of the shared
        /// instance for every caller that reads it.
        /// </summary>
        public static readonly RtfProperty sp_posh;
        public static readonly RtfProperty sp_posrelh;
        public static readonly RtfProperty sp_posv;
        public static readonly RtfProperty sp_posrelv;
        public static readonly RtfProperty sp_fIsBullet;
        public static readonly RtfProperty sp_rotation;
        public static readonly RtfProperty sp_shapeType;
        public static readonly RtfProperty sp_fBehindDocument;
        public static readonly RtfProperty sp_fHitTestFill;
        public static readonly RtfProperty sp_fArrowheadsOK;
        public static readonly RtfProperty sp_fFlipH;
        public static readonly RtfProperty sp_fRelFlipH;
        public static readonly RtfProperty sp_fFlipV;
        public static readonly RtfProperty sp_fRelFlipV;
        public static readonly RtfProperty sp_dxTextLeft;
        public static readonly RtfProperty sp_dyTextTop;
        public static readonly RtfProperty sp_dxTextRight;
        public static readonly RtfProperty sp_dyTextBottom;
        public static readonly RtfProperty sp_WrapText;
        public static readonly RtfProperty sp_anchorText;
        public static readonly RtfProperty sp_txflTextFlow;
        public static readonly RtfProperty sp_cdirFont;
        public static readonly RtfProperty sp_ccol;
        public static readonly RtfProperty sp_dzColMargin;
        public static readonly RtfProperty sp_fAutoTextMargin;
        public static readonly RtfProperty sp_scaleText;
        public static readonly RtfProperty sp_fRotateText;
        public static readonly RtfProperty sp_fFitShapeToText;
        public static readonly RtfProperty sp_fFitTextToShape;
        public static readonly RtfProperty sp_gtextUNICODE;
        public static readonly RtfProperty sp_gtextAlign;
        public static readonly RtfProperty sp_gtextFont;
        public static readonly RtfProperty sp_fGtext;
        public static readonly RtfProperty sp_gtextFKern;
        public static readonly RtfProperty sp_gtextFStretch;
        public static readonly RtfProperty sp_gtextFBold;
        public static readonly RtfProperty sp_gtextFItalic;
        public static readonly RtfProperty sp_gtextFUnderline;
        public static readonly RtfProperty sp_gtextRTF;
        public static readonly RtfProperty sp_gtextSize;
        public static readonly RtfProperty sp_gtextSpacing;
        public static readonly RtfProperty sp_pib;
        public static readonly RtfProperty sp_pibFlags;
        public static readonly RtfProperty sp_pibName;
        public static readonly RtfProperty sp_pictureBrightness;
        public static readonly RtfProperty sp_pictureContrast;
        public static readonly RtfProperty sp_pictureGamma;
        public static readonly RtfProperty sp_pictureGray;
        public static readonly RtfProperty sp_pictureTransparent;
        public static readonly RtfProperty sp_cropFromTop;
        public static readonly RtfProperty sp_cropFromBottom;
        public static readonly RtfProperty sp_cropFromLeft;
        public static readonly RtfProperty sp_cropFromRight;
        public static readonly RtfProperty sp_geoLeft;
        public static readonly RtfProperty sp_geoTop;
        public static readonly RtfProperty sp_geoRight;
        public static readonly RtfProperty sp_geoBottom;
        public static readonly RtfProperty sp_pVerticies;
        public static readonly RtfProperty sp_pSegmentInfo;
        public static readonly RtfProperty sp_adjustValue;
        public static readonly RtfProperty sp_adjust2Value;
        public static readonly RtfProperty sp_adjust3Value;
        public static readonly RtfProperty sp_adjust4Value;
        public static readonly RtfProperty sp_adjust5Value;
        public static readonly RtfProperty sp_adjust6Value;
        public static readonly RtfProperty sp_adjust7Value;
        public static readonly RtfProperty sp_adjust8Value;
        public static readonly RtfProperty sp_adjust9Value;
        public static readonly RtfProperty sp_adjust10Value;
        public static readonly RtfProperty sp_relLeft;
        public static readonly RtfProperty sp_relTop;
        public static readonly RtfProperty sp_relRight;
        public static readonly RtfProperty sp_relBottom;
        public static readonly RtfProperty sp_groupLeft;
        public static readonly RtfProperty sp_groupTop;
        public static readonly RtfProperty sp_groupRight;
        public static readonly RtfProperty sp_groupBottom;
        public static readonly RtfProperty sp_fillType;
        public static readonly RtfProperty sp_fillColor;
        public static readonly RtfProperty sp_fillBackColor;
        public static readonly RtfProperty sp_fillOpacity;
        public static readonly RtfProperty sp_fFilled;
        public static readonly RtfProperty sp_fillBlip;
        public static readonly RtfProperty sp_fillShape;
        public static readonly RtfProperty sp_fLine;
        public static readonly RtfProperty sp_fLineOK;
        public static readonly RtfProperty sp_lineColor;
        public static readonly RtfProperty sp_lineType;
        public static readonly RtfProperty sp_lineWidth;
        public static readonly RtfProperty sp_lineStyle;
        public static readonly RtfProperty sp_lineDashing;
        public static readonly RtfProperty sp_lineStartArrowhead;
        public static readonly RtfProperty sp_lineEndArrowhead;
        public static readonly RtfProperty sp_lineStartArrowWidth;
        public static readonly RtfProperty sp_lineStartArrowLength;
        public static readonly RtfProperty sp_lineEndArrowWidth;
        public static readonly RtfProperty sp_lineEndArrowLength;
        public static readonly RtfProperty sp_lineDashStyle;
        public static readonly RtfProperty sp_lineEndCapStyle;
        public static readonly RtfProperty sp_lineJoinStyle;
        public static readonly RtfProperty sp_lineMiterLimit;
        public static readonly RtfProperty sp_lineOpacity;

        /// <summary>
        /// Filled once by the static constructor with every RtfProperty field below, keyed by Name.
        /// </summary>
        public static Dictionary<string, RtfProperty> staticProperties;

        /// <summary>
        /// The property name; it is also the key in staticProperties and the only input to
        /// GetHashCode.
        /// </summary>
        private string sn;
        /// <summary>
        /// True when a constructor received an explicit initial value, false when the value is left
        /// at the type's default.
        /// </summary>
        protected internal bool useDefault;
        /// <summary>
        /// Set by each subclass constructor; Equals checks it before comparing any values.
        /// </summary>
        protected RtfPropertyType type;

        /// <summary>
        /// Default accessors for kinds a subclass does not support: getters return a neutral value
        /// and setters do nothing, so a mismatched As* call neither throws nor stores anything.
        /// </summary>
        protected virtual bool GetBool()
        {
            return false;
        }

        protected virtual void SetBool(bool value)
        {
        }

        protected virtual int GetInt()
        {
            return 0;
        }

        protected virtual void SetInt(int value)
        {
        }

        protected virtual float GetFixed()
        {
            return 0;
        }

        protected virtual void SetFixed(float value)
        {
        }

        protected virtual Color GetColor()
        {
            return Color.Empty;
        }

        protected virtual void SetColor(Color value)
        {
        }

        protected virtual int[] GetArray()
        {
            return null;
        }

        protected virtual void SetArray(int[] array)
        {
        }

        protected virtual Point[] GetPoints()
        {
            return null;
        }

        protected virtual void SetPoints(Point[] points)
        {
        }

        protected virtual string GetString()
        {
            return "";
        }

        protected virtual void SetString(string value)
        {
        }

        protected virtual RtfPicture GetPicture()
        {
            return null;
        }

        protected virtual void SetPicture(RtfPicture picture)
        {
        }

        /// <summary>
        /// Writes nothing by default; subclasses append their value in the text form used for
        /// output.
        /// </summary>
        protected internal virtual void RenderValue(StringBuilder sb)
        {
        }

        public string Name
        {
            get { return sn; }
        }

        public RtfPropertyType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Each As* property only forwards to the matching virtual pair, so the result depends on
        /// the runtime subclass, e.g. AsInt on a bool property yields 1 or 0.
        /// </summary>
        public bool AsBool
        {
            get { return GetBool(); }
            set { SetBool(value); }
        }

        public int AsInt
        {
            get { return GetInt(); }
            set { SetInt(value); }
        }

        public float AsFixed
        {
            get { return GetFixed(); }
            set { SetFixed(value); }
        }

        public Color AsColor
        {
            get { return GetColor(); }
            set { SetColor(value); }
        }

        public string AsString
        {
            get { return GetString(); }
            set { SetString(value); }
        }

        public int[] AsArray
        {
            get { return GetArray(); }
            set { SetArray(value); }
        }

        public Point[] AsPoints
        {
            get { return GetPoints(); }
            set { SetPoints(value); }
        }

        public RtfPicture AsPicture
        {
            get { return GetPicture(); }
            set { SetPicture(value); }
        }

        /// <summary>
        /// Two properties are equal when they are the same object or when their Type matches and
        /// their values compare equal under that type; the name is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            // A Type mismatch gives false even for matching values, e.g. an Int holding 1 and a
            // Bool holding true.
            if (obj is RtfProperty && (obj as RtfProperty).Type == Type)
            {
                RtfProperty p2 = (RtfProperty)obj;

                // Only the five listed types compare by value; any other type, Fixed and Array
                // included, falls through to false unless both references are the same object.
                switch (Type)
                {
                    case RtfPropertyType.Bool:
                        return p2.AsBool == AsBool;
                    case RtfPropertyType.Int:
                        return p2.AsInt == AsInt;
                    case RtfPropertyType.Color:
                        return p2.AsColor == AsColor;
                    case RtfPropertyType.String:
                        return p2.AsString == AsString;
                    case RtfPropertyType.Picture:
                        // Pictures compare by reference, so two pictures with identical bytes are
                        // still unequal.
                        return ReferenceEquals(p2.AsPicture, AsPicture);
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the name alone, so every instance sharing a name gets the same hash regardless of
        /// its value.
        /// </summary>
        public override int GetHashCode()
        {
            return sn.GetHashCode();
        }

        /// <summary>
        /// Subclass constructors run after this one and set type and, when given a value,
        /// useDefault.
        /// </summary>
        protected RtfProperty(string name)
        {
            sn = name;
            useDefault = false;
        }

        #region static properties

        /// <summary>
        /// Creates the shared instances first and only then scans the fields by reflection, so
        /// every field read below already holds its object.
        /// </summary>
        static RtfProperty()
        {
            // No initial value given: the value starts at 0 and useDefault stays false.
            sp_posh = new RtfIntProperty("posh");
            sp_posrelh = new RtfIntProperty("posrelh", 2);
            sp_posv = new RtfIntProperty("posv");
            sp_posrelv = new RtfIntProperty("posrelv", 2);
            sp_fIsBullet = new RtfBoolProperty("fIsBullet", false);
            // Fixed defaults are passed in their integer form and converted through SetInt, e.g.
            // 65536 becomes 1.0f.
            sp_rotation = new RtfFixedProperty("rotation", 0);
            sp_shapeType = new RtfIntProperty("shapeType");
            sp_fBehindDocument = new RtfBoolProperty("fBehindDocument", false);
            sp_fHitTestFill = new RtfBoolProperty("fHitTestFill", true);
            sp_fArrowheadsOK = new RtfBoolProperty("fArrowheadsOK", false);
            sp_fFlipH = new RtfBoolProperty("fFlipH", false);
            sp_fRelFlipH = new RtfBoolProperty("fRelFlipH", false);
            sp_fFlipV = new RtfBoolProperty("fFlipV", false);
            sp_fRelFlipV = new RtfBoolProperty("fRelFlipV", false);
            sp_dxTextLeft = new RtfIntProperty("dxTextLeft", 91440);
            sp_dyTextTop = new RtfIntProperty("dyTextTop", 45720);
            sp_dxTextRight = new RtfIntProperty("dxTextRight", 91440);
            sp_dyTextBottom = new RtfIntProperty("dyTextBottom", 45720);
            sp_WrapText = new RtfIntProperty("WrapText", 0);
            sp_anchorText = new RtfIntProperty("anchorText", 0);
            sp_txflTextFlow = new RtfIntProperty("txflTextFlow", 0);
            sp_cdirFont = new RtfIntProperty("cdirFont", 0);
            sp_ccol = new RtfIntProperty("ccol", 1);
            sp_dzColMargin = new RtfIntProperty("dzColMargin", 91440);
            sp_fAutoTextMargin = new RtfBoolProperty("fAutoTextMargin", false);
            sp_scaleText = new RtfIntProperty("scaleText", 0);
            sp_fRotateText = new RtfBoolProperty("fRotateText", false);
            sp_fFitShapeToText = new RtfBoolProperty("fFitShapeToText", false);
            sp_fFitTextToShape = new RtfBoolProperty("fFitTextToShape", false);
            sp_gtextUNICODE = new RtfStringProperty("gtextUNICODE");
            sp_gtextAlign = new RtfIntProperty("gtextAlign", 1);
            sp_gtextFont = new RtfStringProperty("gtextFont");
            sp_fGtext = new RtfBoolProperty("fGtext", false);
            sp_gtextFKern = new RtfBoolProperty("gtextFKern", false);
            sp_gtextFStretch = new RtfBoolProperty("gtextFStretch", false);
            sp_gtextFBold = new RtfBoolProperty("gtextFBold", false);
            sp_gtextFItalic = new RtfBoolProperty("gtextFItalic", false);
            sp_gtextFUnderline = new RtfBoolProperty("gtextFUnderline", false);
            sp_gtextRTF = new RtfStringProperty("gtextRTF");
            // 2359296 / 65536 gives a stored value of 36.0f; 65536 on the next line gives 1.0f.
            sp_gtextSize = new RtfFixedProperty("gtextSize", 2359296);
            sp_gtextSpacing = new RtfFixedProperty("gtextSpacing", 65536);
            sp_pib = new RtfPictureProperty("pib");
            sp_pibFlags = new RtfIntProperty("pibFlags", 0);
            sp_pibName = new RtfStringProperty("pibName");
            sp_pictureBrightness = new RtfFixedProperty("pictureBrightness", 0);
            sp_pictureContrast = new RtfFixedProperty("pictureContrast", 65536);
            sp_pictureGamma = new RtfFixedProperty("pictureGamma", 0);
            sp_pictureGray = new RtfBoolProperty("pictureGray", false);
            sp_pictureTransparent = new RtfColorProperty("pictureTransparent");
            sp_cropFromTop = new RtfFixedProperty("cropFromTop", 0);
            sp_cropFromBottom = new RtfFixedProperty("cropFromBottom", 0);
            sp_cropFromLeft = new RtfFixedProperty("cropFromLeft", 0);
            sp_cropFromRight = new RtfFixedProperty("cropFromRight", 0);
            sp_geoLeft = new RtfIntProperty("geoLeft", 0);
            sp_geoTop = new RtfIntProperty("geoTop", 0);
            sp_geoRight = new RtfIntProperty("geoRight", 0);
            sp_geoBottom = new RtfIntProperty("geoBottom", 0);
            sp_pVerticies = new RtfPointsProperty("pVerticies");
            // Array properties start with no array and record an item size of 2, which RenderValue
            // writes first.
            sp_pSegmentInfo = new RtfArrayProperty("pSegmentInfo", 2);
            sp_adjustValue = new RtfIntProperty("adjustValue", 0);
            sp_adjust2Value = new RtfIntProperty("adjust2Value", 0);
            sp_adjust3Value = new RtfIntProperty("adjust3Value", 0);
            sp_adjust4Value = new RtfIntProperty("adjust4Value", 0);
            sp_adjust5Value = new RtfIntProperty("adjust5Value", 0);
            sp_adjust6Value = new RtfIntProperty("adjust6Value", 0);
            sp_adjust7Value = new RtfIntProperty("adjust7Value", 0);
            sp_adjust8Value = new RtfIntProperty("adjust8Value", 0);
            sp_adjust9Value = new RtfIntProperty("adjust9Value", 0);
            sp_adjust10Value = new RtfIntProperty("adjust10Value", 0);
            sp_relLeft = new RtfIntProperty("relLeft");
            sp_relTop = new RtfIntProperty("relTop");
            sp_relRight = new RtfIntProperty("relRight");
            sp_relBottom = new RtfIntProperty("relBottom");
            sp_groupLeft = new RtfIntProperty("groupLeft", 0);
            sp_groupTop = new RtfIntProperty("groupTop", 0);
            sp_groupRight = new RtfIntProperty("groupRight", 0);
            sp_groupBottom = new RtfIntProperty("groupBottom", 0);
            sp_fillType = new RtfIntProperty("fillType", 0);
            // Color defaults are Color values; RenderValue later writes them in the byte-swapped
            // integer form, so white gives 16777215.
            sp_fillColor = new RtfColorProperty("fillColor", Color.White);
            sp_fillBackColor = new RtfColorProperty("fillBackColor", Color.White);
            sp_fillOpacity = new RtfIntProperty("fillOpacity", 65536);
            sp_fFilled = new RtfBoolProperty("fFilled", true);
            sp_fillBlip = new RtfPictureProperty("fillBlip");
            sp_fillShape = new RtfBoolProperty("fillShape", true);
            sp_fLine = new RtfBoolProperty("fLine", true);
            sp_fLineOK = new RtfBoolProperty("fLineOK", true);
            sp_lineColor = new RtfColorProperty("lineColor", Color.Black);
            sp_lineType = new RtfIntProperty("lineType", 0);
            sp_lineWidth = new RtfIntProperty("lineWidth", 9525);
            sp_lineStyle = new RtfIntProperty("lineStyle", 0);
            sp_lineDashing = new RtfIntProperty("lineDashing", 0);
            sp_lineStartArrowhead = new RtfIntProperty("lineStartArrowhead", 0);
            sp_lineEndArrowhead = new RtfIntProperty("lineEndArrowhead", 0);
            sp_lineStartArrowWidth = new RtfIntProperty("lineStartArrowWidth", 1);
            sp_lineStartArrowLength = new RtfIntProperty("lineStartArrowLength", 1);
            sp_lineEndArrowWidth = new RtfIntProperty("lineEndArrowWidth", 1);
            sp_lineEndArrowLength = new RtfIntProperty("lineEndArrowLength", 1);
            sp_lineDashStyle = new RtfArrayProperty("lineDashStyle", 2);
            sp_lineEndCapStyle = new RtfIntProperty("lineEndCapStyle", 2);
            sp_lineJoinStyle = new RtfIntProperty("lineJoinStyle", 2);
            sp_lineMiterLimit = new RtfFixedProperty("lineMiterLimit", 524288);
            sp_lineOpacity = new RtfIntProperty("lineOpacity", 65536);
            // DeclaredOnly keeps out inherited statics, and Public | Static reaches these fields
            // and staticProperties itself.
            FieldInfo[] fields = typeof(RtfProperty).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
            // The capacity counts every matching field, including the dictionary field, so it is
            // one larger than needed.
            staticProperties = new Dictionary<string, RtfProperty>(fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                // This filter skips staticProperties and any other field whose declared type is
                // not exactly RtfProperty.
                if (field.FieldType.Equals(typeof(RtfProperty)))
                {
                    RtfProperty property = (RtfProperty)field.GetValue(null);
                    // The indexer overwrites instead of throwing as Add would, so if two fields
                    // shared a name the one read later would stay.
                    staticProperties[property.sn] = property;
                }
            }
        }

        #endregion
    }

    #region RtfProperty

    #region boolean property

    /// <summary>
    /// Stores a bool and accepts the int accessors as well; the other kinds use the base defaults.
    /// </summary>
    internal class RtfBoolProperty : RtfProperty
    {
        private bool value;

        protected override bool GetBool()
        {
            return value;
        }

        protected override void SetBool(bool value)
        {
            this.value = value;
        }

        /// <summary>
        /// true reads as 1 and false as 0.
        /// </summary>
        protected override int GetInt()
        {
            return value ? 1 : 0;
        }

        protected override void SetInt(int value)
        {
            // Any non-zero value, negative ones included, becomes true, e.g. -5 stores true.
            this.value = value == 0 ? false : true;
        }

        protected internal override void RenderValue(StringBuilder sb)
        {
            // Writes the single character 1 or 0.
            sb.Append(value ? '1' : '0');
        }

        public RtfBoolProperty(string name, bool value)
            : base(name)
        {
            this.value = value;
            useDefault = true;
            type = RtfPropertyType.Bool;
        }

        /// <summary>
        /// No default: the value starts false and useDefault stays false.
        /// </summary>
        public RtfBoolProperty(string name)
            : base(name)
        {
            type = RtfPropertyType.Bool;
        }
    }

    #endregion

    #region int property

    /// <summary>
    /// Stores an int; the fixed accessors read and write that same int with no scaling.
    /// </summary>
    internal class RtfIntProperty : RtfProperty
    {
        private int value;

        protected override int GetInt()
        {
            return value;
        }

        protected override void SetInt(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// Returns the integer unchanged as a float, unlike RtfFixedProperty, which divides by
        /// 65536.
        /// </summary>
        protected override float GetFixed()
        {
            return this.value;
        }

        protected override void SetFixed(float value)
        {
            // The cast truncates toward zero, e.g. 2.9f stores 2 and -2.9f stores -2.
            this.value = (int)value;
        }

        protected internal override void RenderValue(StringBuilder sb)
        {
            // Writes the decimal digits of the value, with a leading minus sign for negatives.
            sb.Append(value);
        }

        public RtfIntProperty(string name, int value)
            : base(name)
        {
            this.value = value;
            useDefault = true;
            type = RtfPropertyType.Int;
        }

        public RtfIntProperty(string name)
            : base(name)
        {
            type = RtfPropertyType.Int;
        }
    }

    #endregion

    #region fixed property

    /// <summary>
    /// Stores a float; the int accessors convert to and from an integer form in which 65536 stands
    /// for 1.0.
    /// </summary>
    internal class RtfFixedProperty : RtfProperty
    {
        private float value;

        protected override float GetFixed()
        {
            return value;
        }

        protected override void SetFixed(float value)
        {
            this.value = value;
        }

        protected override int GetInt()
        {
            // The constant equals 1/65536, so dividing by it multiplies by 65536 before
            // truncation, e.g. 1.5f gives 98304 and 0.25f gives 16384.
            return (int)(value / 0.0000152587890625F);
        }

        protected override void SetInt(int value)
        {
            // Multiplies by 1/65536, e.g. 32768 stores 0.5f and 65536 stores 1.0f.
            this.value = value * 0.0000152587890625F;
        }

        protected internal override void RenderValue(StringBuilder sb)
        {
            // Writes the integer form, so a stored 1.0f prints as 65536.
            sb.Append(GetInt());
        }

        public RtfFixedProperty(string name, int value)
            : base(name)
        {
            SetInt(value);
            useDefault = true;
            type = RtfPropertyType.Fixed;
        }

        public RtfFixedProperty(string name)
            : base(name)
        {
            // No default: the value starts at 0.0f, so GetInt and RenderValue give 0.
            type = RtfPropertyType.Fixed;
        }
    }

    #endregion

    #region color property

    /// <summary>
    /// Stores a Color; the int accessors swap the red and blue bytes and drop alpha, and
    /// RenderValue writes that integer.
    /// </summary>
    internal class RtfColorProperty : RtfProperty
    {
        Color color;

        protected override int GetInt()
        {
            // Moves blue to the high byte and red to the low byte, e.g. Color.Red gives 255 and
            // Color.Blue gives 16711680; alpha is lost.
            int argb = color.ToArgb();
            int r = (argb >> 16) & 0xff;
            int g = (argb >> 8) & 0xff;
            int b = (argb >> 0) & 0xff;
            return (b << 16) + (g << 8) + r;
        }

        protected override void SetInt(int value)
        {
            // Reads the int with red in the low byte, the reverse of GetInt, and always sets alpha
            // to 255; e.g. 255 gives opaque red, so GetInt followed by SetInt keeps the RGB of an
            // opaque color.
            int r = (value >> 16) & 0xff;
            int g = (value >> 8) & 0xff;
            int b = (value >> 0) & 0xff;
            color = Color.FromArgb((255 << 24) + (b << 16) + (g << 8) + r);
        }

        protected override Color GetColor()
        {
            return color;
        }

        protected override void SetColor(Color value)
        {
            color = value;
        }

        protected internal override void RenderValue(StringBuilder sb)
        {
            // Writes the byte-swapped integer form from GetInt rather than any Color name.
            sb.Append(GetInt());
        }

        public RtfColorProperty(string name, Color value)
            : base(name)
        {
            color = value;
            useDefault = true;
            type = RtfPropertyType.Color;
        }

        /// <summary>
        /// No default: color is Color.Empty, whose ToArgb is 0, so GetInt and RenderValue give 0.
        /// </summary>
        public RtfColorProperty(string name)
            : base(name)
        {
            type = RtfPropertyType.Color;
        }
    }

    #endregion

    #region array property

    /// <summary>
    /// Stores an int array together with a fixed item size; no other value kind is supported.
    /// </summary>
    internal class RtfArrayProperty : RtfProperty
    {
        private int itemSize;
        private int[] array;

        protected override int[] GetArray()
        {
            return array;
        }

        protected override void SetArray(int[] array)
        {
            this.array = array;
        }

        /// <summary>
        /// Writes the item size, the element count and each element, all separated by semicolons,
        /// e.g. item size 2 and {3, 4} give "2;2;3;4". The array must be set before this runs,
        /// because Length is read without a null check.
        /// </summary>
        protected internal override void RenderValue(StringBuilder sb)
        {
            sb.Append(itemSize);
            sb.Append(';');
            sb.Append(array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                sb.Append(';');
                sb.Append(array[i]);
            }
        }

        /// <summary>
        /// Fixed by the constructor; it is written as the first field of the rendered value.
        /// </summary>
        public int ItemSize
        {
            get { return itemSize; }
        }

        public RtfArrayProperty(string name, int itemSize)
            : base(name)
        {
            type = RtfPropertyType.Array;
            this.itemSize = itemSize;
        }
    }

    #endregion
    #endregion
}
