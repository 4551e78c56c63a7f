/*
 * Groups three unrelated pieces. The first is a record of eight 16-bit coordinates that it reads,
 * writes and prints in one fixed field order. The second is a set of static descriptor tables, one
 * of whose parsers reads a value with an optional second part after '/' and splits or joins
 * four-sided values. The third is ColorAdjust, which edits colors by round-tripping them through
 * an HSL form clamped to 0..1.
 */
using SkiaSharp;
using System.IO;
using System.Text;

namespace PrivovanSoft.Document;

[RecordAttribute2(y = MetaRecordType.META_CHORD, U = 11u)]
internal sealed class RectPointRecord : RecordBase
{
    private short m_point2Y;
    private short m_point2X;
    private short m_point1Y;
    private short m_point1X;
    private short m_bottom;
    private short m_right;
    private short m_top;
    private short m_left;

    public RectPointRecord() : base() { }

    public short Point2Y() { return this.m_point2Y; }
    public void SetPoint2Y(short value) { this.m_point2Y = value; }

    public short Point2X() { return this.m_point2X; }
    public void SetPoint2X(short value) { this.m_point2X = value; }

    public short Point1Y() { return this.m_point1Y; }
    public void SetPoint1Y(short value) { this.m_point1Y = value; }

    public short Point1X() { return this.m_point1X; }
    public void SetPoint1X(short value) { this.m_point1X = value; }

    public short Bottom() { return this.m_bottom; }
    public void SetBottom(short value) { this.m_bottom = value; }

    public short Right() { return this.m_right; }
    public void SetRight(short value) { this.m_right = value; }

    public short Top() { return this.m_top; }
    public void SetTop(short value) { this.m_top = value; }

    public short Left() { return this.m_left; }
    public void SetLeft(short value) { this.m_left = value; }

    /// <summary>
    /// Each float is cast to short, which drops the fraction toward zero, so 10.7 becomes 10 and
    /// -3.9 becomes -3.
    /// </summary>
    public void SetFromRectAndPoints(SKRect rect, SKPoint point1, SKPoint point2)
    {
        this.SetPoint2Y((short)point2.Y);
        this.SetPoint2X((short)point2.X);
        this.SetPoint1Y((short)point1.Y);
        this.SetPoint1X((short)point1.X);
        this.SetBottom((short)rect.Bottom);
        this.SetRight((short)rect.Right);
        this.SetTop((short)rect.Top);
        this.SetLeft((short)rect.Left);
    }

    /// <summary>
    /// Reads eight Int16 values in the same order in which the writer below emits them after the
    /// base data: Point2 Y and X, Point1 Y and X, then Bottom, Right, Top and Left.
    /// </summary>
    public override void oiFgZ(BinaryReader reader)
    {
        this.SetPoint2Y(reader.ReadInt16());
        this.SetPoint2X(reader.ReadInt16());
        this.SetPoint1Y(reader.ReadInt16());
        this.SetPoint1X(reader.ReadInt16());
        this.SetBottom(reader.ReadInt16());
        this.SetRight(reader.ReadInt16());
        this.SetTop(reader.ReadInt16());
        this.SetLeft(reader.ReadInt16());
    }

    /// <summary>
    /// Writes the base data first; BinaryWriter stores each short as two little-endian bytes, 16
    /// bytes for the eight fields.
    /// </summary>
    public override void oiFgZ(BinaryWriter writer)
    {
        base.oiFgZ(writer);
        writer.Write(this.Point2Y());
        writer.Write(this.Point2X());
        writer.Write(this.Point1Y());
        writer.Write(this.Point1X());
        writer.Write(this.Bottom());
        writer.Write(this.Right());
        writer.Write(this.Top());
        writer.Write(this.Left());
    }

    /// <summary>
    /// Appends one line per field, a label from StringTable followed by the value, after whatever
    /// the base writes.
    /// </summary>
    protected override void RbFgZ(StringBuilder output)
    {
        base.RbFgZ(output);
        output.AppendLine(StringTable.Z(-1807012511) + this.Point2Y().ToString());
        output.AppendLine(StringTable.Z(-1807012528) + this.Point2X().ToString());
        output.AppendLine(StringTable.Z(-1807012673) + this.Point1Y().ToString());
        output.AppendLine(StringTable.Z(-1807012690) + this.Point1X().ToString());
        output.AppendLine(StringTable.Z(-1807013312) + this.Bottom().ToString());
        output.AppendLine(StringTable.Z(-1807012435) + this.Right().ToString());
        output.AppendLine(StringTable.Z(-1807012453) + this.Top().ToString());
        output.AppendLine(StringTable.Z(-1807012469) + this.Left().ToString());
    }
}

/// <summary>
/// Static settings for one resource entry: its key, a single-element key list, a parser and default
/// mapper taken from shared tables, and the Inherited flag.
/// </summary>
internal static class ResourceDefaults3
{
    public static string resourceKey = ResourceKeys.N9;

    public static string[] keys = new string[]
    {
        ResourceKeys.c9
    };

    public static Binding parser = ColorDefaults.kh;
    public static INode defaultMapper = Catalog.Zh;
    public static ElementKind3 flags = ElementKind3.Inherited;
}

/// <summary>
/// Settings for a shorthand entry whose four keys match in count the four items that PairParser
/// joins and produces.
/// </summary>
internal static class PairCodec
{
    public static string resourceKey = ResourceKeys.r;

    public static Binding parser = new PairCodec.PairParser();

    public static INode defaultMapper = null;

    public static ElementKind3 flags = ElementKind3.Inherited | ElementKind3.Shorthand;

    public static string[] keys = new string[]
    {
        ResourceKeys.h,
        ResourceKeys.j,
        ResourceKeys.W,
        ResourceKeys.i
    };

    private sealed class PairParser : CombinerBase, Binding
    {
        private readonly Binding m_itemParser = RuleBuilder.u(ColorDefaults.G);

        public PairParser() { }

        /// <summary>
        /// Parses one item; if CharReader.u(cursor) yields '/', CharReader.C is called on the
        /// cursor and a second item is parsed. Without the slash the one item fills both halves, so
        /// input a gives Ey(a, a) and a/b gives Ey(a, b). Null is returned when the last item
        /// parsed is missing or is not an IStyleSurrogate.
        /// </summary>
        public INode NAFgZ(CharCursor cursor)
        {
            cursor.GetPosition();
            IStyleSurrogate first = m_itemParser.NAFgZ(cursor) as IStyleSurrogate;
            IStyleSurrogate second = first;
            if (CharReader.u(cursor) == '/')
            {
                CharReader.C(cursor);
                second = m_itemParser.NAFgZ(cursor) as IStyleSurrogate;
            }
            if (second == null)
            {
                return null;
            }
            return new Ey(first, second);
        }

        private static INode CreatePair(INode[] items)
        {
            return new DR(items);
        }

        /// <summary>
        /// Joins four items, which must all be DR, into one Ey: the first half collects Z() from
        /// each item in order 0 to 3 and the second half collects u(); if any item is not a DR,
        /// null is returned.
        /// </summary>
        public INode oAFgZ(INode[] items)
        {
            DR topLeft = items[0] as DR;
            DR topRight = items[1] as DR;
            DR bottomRight = items[2] as DR;
            DR bottomLeft = items[3] as DR;
            if (topLeft != null && topRight != null && bottomRight != null && bottomLeft != null)
            {
                IStyleSurrogate first = new IStyleSurrogate(new INode[] { topLeft.Z(), topRight.Z(), bottomRight.Z(), bottomLeft.Z() });
                IStyleSurrogate second = new IStyleSurrogate(new INode[] { topLeft.u(), topRight.u(), bottomRight.u(), bottomLeft.u() });
                return new Ey(first, second);
            }
            return null;
        }

        /// <summary>
        /// Performs the reverse split: for an Ey it returns four DR built from matching accessors
        /// of both halves, Z() with Z(), then u(), C() and y(); any other node gives null.
        /// </summary>
        public INode[] oAFgZ(INode item)
        {
            if (item is Ey pair)
            {
                return new INode[]
                {
                    CreatePair(new INode[] { pair.Z().Z(), pair.u().Z() }),
                    CreatePair(new INode[] { pair.Z().u(), pair.u().u() }),
                    CreatePair(new INode[] { pair.Z().C(), pair.u().C() }),
                    CreatePair(new INode[] { pair.Z().y(), pair.u().y() })
                };
            }
            return null;
        }
    }
}

/// <summary>
/// The With methods set one HSL component outright and the Scale methods multiply it; either way
/// the setters clamp the value to 0..1, so ScaleLightness by 1.5 on lightness 0.8 gives 1 and a
/// white result, and ScaleHue clamps rather than wrapping around the color wheel.
/// </summary>
internal static class ColorAdjust
{
    public static Color WithLightness(Color color, double value)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetLightness(value);
        return ColorAdjust.ToColor(hsl);
    }

    public static Color ScaleLightness(Color color, double coeff)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetLightness(hsl.Lightness() * coeff);
        return ColorAdjust.ToColor(hsl);
    }

    public static Color WithSaturation(Color color, double value)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetSaturation(value);
        return ColorAdjust.ToColor(hsl);
    }

    public static Color ScaleSaturation(Color color, double coeff)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetSaturation(hsl.Saturation() * coeff);
        return ColorAdjust.ToColor(hsl);
    }

    public static Color WithHue(Color color, double value)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetHue(value);
        return ColorAdjust.ToColor(hsl);
    }

    public static Color ScaleHue(Color color, double coeff)
    {
        HslValues hsl = ColorAdjust.ToHsl(color);
        hsl.SetHue(hsl.Hue() * coeff);
        return ColorAdjust.ToColor(hsl);
    }

    /// <summary>
    /// Converts back to RGB with two intermediates: temp1 and temp2 bound each channel, and each
    /// channel's hue offset picks a rising, flat, falling or low segment. For H 0, S 1 and L 0.5,
    /// temp1 is 1 and temp2 is 0, which gives (255, 0, 0).
    /// </summary>
    private static Color ToColor(HslValues V)
    {
        double R_B;
        double G_C;
        double B_A;

        // Zero lightness gives black and zero saturation gives a gray at the lightness level,
        // skipping the hue math.
        if (V.Lightness() == 0)
        {
            R_B = 0;
            G_C = 0;
            B_A = 0;
        }
        else if (V.Saturation() == 0)
        {
            R_B = V.Lightness();
            G_C = V.Lightness();
            B_A = V.Lightness();
        }
        else
        {
            double temp1 = V.Lightness() <= 0.5
                ? V.Lightness() * (1 + V.Saturation())
                : V.Lightness() + V.Saturation() -
                V.Lightness() * V.Saturation();
            double temp2 = 2d * V.Lightness() - temp1;

            double[] tempRGB = new double[] {
                V.Hue() + 1d / 3d,
                V.Hue(),
                V.Hue() - 1d / 3d
            };

            double[] RGB = new double[3];

            for (int i = 0; i < 3; i++)
            {
                // Offsets are wrapped once into 0..1; since hue is clamped to 0..1, adding or
                // subtracting one third never needs more than one step.
                if (tempRGB[i] < 0)
                {
                    tempRGB[i]++;
                }
                if (tempRGB[i] > 1)
                {
                    tempRGB[i]--;
                }

                if (6d * tempRGB[i] < 1)
                {
                    RGB[i] = temp2 + (temp1 - temp2) * tempRGB[i] * 6;
                }
                else if (2d * tempRGB[i] < 1)
                {
                    RGB[i] = temp1;
                }
                else if (3d * tempRGB[i] < 2)
                {
                    RGB[i] = temp2 + (temp1 - temp2) *
                        (2d / 3d - tempRGB[i]) * 6;
                }
                else
                {
                    RGB[i] = temp2;
                }
            }

            R_B = RGB[0];
            G_C = RGB[1];
            B_A = RGB[2];
        }
        // The byte casts truncate, so a channel of 0.5 becomes 127, not 128; only R, G and B are
        // passed, so the input's alpha is not carried over.
        return new Color(
            (byte)(255 * R_B),
            (byte)(255 * G_C),
            (byte)(255 * B_A));
    }

    private static HslValues ToHsl(Color color)
    {
        HslValues hsl = new HslValues();
        SKColor skColor = new SKColor(color.R, color.G, color.B, color.A);
        // SKColor.ToHsl reports hue in degrees and saturation and lightness in percent, so they
        // are scaled to 0..1; hue 120 becomes about 0.333.
        skColor.ToHsl(out float h, out float s, out float l);
        hsl.SetHue(h / 360d);
        hsl.SetSaturation(s / 100d);
        hsl.SetLightness(l / 100d);
        return hsl;
    }

    /// <summary>
    /// Weights color by opacity and coverColor by the remainder, truncating each channel; R 200
    /// over 100 at opacity 0.25 gives 50 + 75 = 125.
    /// </summary>
    public static Color Blend(Color color, Color coverColor, double opacity)
    {
        byte R_B = (byte)(color.R * opacity + coverColor.R * (1d - opacity));
        byte G_C = (byte)(color.G * opacity + coverColor.G * (1d - opacity));
        byte B_A = (byte)(color.B * opacity + coverColor.B * (1d - opacity));
        return new Color(R_B, G_C, B_A);
    }

    /// <summary>
    /// Color with HSL values
    /// </summary>
    private sealed class HslValues
    {
        private double m_hue;           // H
        private double m_saturation;    // S
        private double m_lightness;     // L

        public HslValues()
        {
            this.m_hue = 0d;
            this.m_saturation = 0d;
            this.m_lightness = 0d;
        }

        public double Hue()
        {
            return this.m_hue;
        }

        /// <summary>
        /// Each setter clamps its value into 0..1 on every write, so the values read back always
        /// lie in that range.
        /// </summary>
        public void SetHue(double value)
        {
            this.m_hue = value;
            this.m_hue = this.m_hue > 1 ? 1 :
                this.m_hue < 0 ? 0 : this.m_hue;
        }

        public double Saturation()
        {
            return this.m_saturation;
        }

        public void SetSaturation(double value)
        {
            this.m_saturation = value;

            this.m_saturation = this.m_saturation > 1 ? 1 :
                this.m_saturation < 0 ? 0 : this.m_saturation;
        }

        public double Lightness()
        {
            return this.m_lightness;
        }

        public void SetLightness(double value)
        {
            this.m_lightness = value;
            this.m_lightness = this.m_lightness > 1 ? 1 :
                this.m_lightness < 0 ? 0 : this.m_lightness;
        }
    }
}
