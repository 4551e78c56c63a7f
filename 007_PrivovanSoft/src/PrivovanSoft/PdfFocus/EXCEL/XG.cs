/*
 * XG is an immutable value that pairs a color space with an optional pattern and an array of
 * component values. The public constructors and static Z factories check and copy their inputs
 * before storing them; only the internal constructor stores its arguments as given. Readers go
 * through klw, kly and Z(), and u converts the components to RGB by passing them to the color
 * space. Equality, ToString and the HSL conversions in both directions are all built on that RGB
 * conversion.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;


/// <summary>
/// Represents a color in a particular color space.
/// </summary>
/// <remarks>The <see cref="XG" /> structure stores 
/// color data in a particular color space.</remarks>
internal partial struct XG
{
    /// <summary>
    /// Stores all three arguments without validating or copying them, so callers must hand over an
    /// array nothing else will change; both pattern factories pass an empty array or a fresh clone.
    /// </summary>
    internal XG(BX colorSpace, dG pattern, double[] values)
    {
        efv = colorSpace;
        y = pattern;
        C = values;
    }

    /// <summary>
    /// Like the three- and four-value overloads below, this one builds an array and chains to the
    /// params constructor, so the same checks and copy apply.
    /// </summary>
    public XG(BX colorSpace, double gray)
        : this(colorSpace, new double[] { gray })
    {

    }

    public XG(BX colorSpace, double r, double g, double b)
        : this(colorSpace, new double[] { r, g, b })
    {

    }

    public XG(BX colorSpace, double c, double m, double y, double k)
        : this(colorSpace, new double[] { c, m, y, k })
    {

    }

    public XG(BX colorSpace, params double[] values)
    {
        if (colorSpace == null)
        {
            throw new ArgumentNullException(kH.Z(479310732));
        }
        if (values == null)
        {
            throw new ArgumentNullException(kH.Z(479310723));
        }
        // Pattern-kind spaces are refused here; pattern colors must come from the pattern
        // factories, where the three-argument one requires them.
        if (colorSpace.BXFgZ() == ZG.Pattern)
        {
            throw lu.y();
        }
        // The number of supplied values must equal the space's BXFgZ() result, or construction
        // fails before any value is checked.
        if (colorSpace.BXFgZ() != values.Length)
        {
            throw lu.C();
        }
        double[] array = values;
        foreach (double num in array)
        {
            // Each component is passed to BI.Z before anything is stored, so a rejected value
            // leaves no half-built color.
            BI.Z(num);
        }
        efv = colorSpace;
        y = null;
        // Cloning keeps later changes to the caller's array, including a params array the caller
        // still holds, from altering this color.
        C = (double[])values.Clone();
    }

    /// <summary>
    /// Creates gray color object.
    /// </summary>
    /// <param name="gray">Gray value between [0, 1].</param>
    /// <returns></returns>
    public static XG Z(double gray)
    {
        return new XG(BX.Z(), new double[1] { gray });
    }

    /// <summary>
    /// Creates RGB color object.
    /// </summary>
    /// <param name="red">Red value between [0, 1].</param>
    /// <param name="green">Green value between [0, 1].</param>
    /// <param name="blue">Blue value between [0, 1].</param>
    /// <returns></returns>
    public static XG Z(double red, double green, double blue)
    {
        return new XG(BX.u(), new double[3] { red, green, blue });
    }

    /// <summary>
    /// Creates CMYK color object.
    /// </summary>
    /// <param name="cyan">Cyan value between [0, 1].</param>
    /// <param name="magenta">Magenta value between [0, 1].</param>
    /// <param name="yellow">Yellow value between [0, 1].</param>
    /// <param name="black">Black value between [0, 1].</param>
    /// <returns></returns>
    public static XG Z(double cyan, double magenta, double yellow, double black)
    {
        return new XG(BX.C(), cyan, magenta, yellow, black);
    }

    /// <summary>
    /// Creates color object using pattern.
    /// </summary>
    /// <param name="pattern">Pattern name.</param>
    /// <returns></returns>
    public static XG Z(dG pattern)
    {
        if (pattern == null)
        {
            throw new ArgumentNullException(kH.Z(479310774));
        }
        // The one-argument and three-argument pattern factories are complementary: a qG whose
        // mdu() is false is refused here and accepted only by the three-argument factory, which
        // refuses every other pattern.
        if (pattern is qG patternObject && !patternObject.mdu())
        {
            throw lu.b();
        }
        // No components are stored, so klw yields an empty array for this color.
        return new XG(BX.y(), pattern, Array.Empty<double>());
    }

    /// <summary>
    /// Creates color object using arbitrary colour space.
    /// </summary>
    /// <param name="colorSpace">The color space.</param>
    /// <param name="pattern">The pattern name.</param>
    /// <param name="colorArgs">The values to adjust in color-space.</param>
    /// <returns></returns>
    public static XG Z(BX colorSpace, dG pattern, double[] colorArgs)
    {
        if (colorSpace == null)
        {
            throw new ArgumentNullException(kH.Z(479310765));
        }
        if (colorArgs == null)
        {
            throw new ArgumentNullException(kH.Z(479310752));
        }
        if (pattern == null)
        {
            throw new ArgumentNullException(kH.Z(479310807));
        }
        if (colorSpace.BXFgZ() != ZG.Pattern)
        {
            throw lu.y();
        }
        if (!(pattern is qG patternObject) || patternObject.mdu())
        {
            throw lu.D();
        }
        if (colorSpace.BXFgZ() != colorArgs.Length)
        {
            throw lu.C();
        }
        double[] array = colorArgs;
        foreach (double num in array)
        {
            BI.Z(num);
        }
        // The components are cloned before the internal constructor stores them without copying.
        return new XG(colorSpace, pattern, (double[])colorArgs.Clone());
    }

    public readonly BX Z()
    {
        return efv;
    }

    internal readonly double[] klw()
    {
        // A default-initialized struct has no array, so readers get an empty one instead of null.
        return C ?? Array.Empty<double>();
    }

    /// <summary>
    /// True only for default(XG) or a color built with a null space through the internal
    /// constructor; ToString and Equals treat such colors as unset.
    /// </summary>
    internal bool klx()
    {
        return Z() == null;
    }

    /// <summary>
    /// Orders three channel values with at most three comparisons, e.g. (10, 200, 50) gives min 10
    /// and max 200 with the third value left alone.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void GetMinMax(out int min, out int max, int arg1, int arg2, int arg3)
    {
        if (arg1 > arg2)
        {
            max = arg1;
            min = arg2;
        }
        else
        {
            max = arg2;
            min = arg1;
        }
        if (arg3 > max)
        {
            max = arg3;
        }
        else if (arg3 < min)
        {
            min = arg3;
        }
    }

    /// <summary>
    /// Returns HSL with hue in degrees [0, 360), saturation and lightness as fractions, after
    /// truncating each RGB channel to 0..255; it returns false with zeros if the space cannot
    /// produce RGB.
    /// </summary>
    internal bool Z(out double hue, out double saturation, out double brightness)
    {
        int green;
        int blue;
        int red;
        if (!u(out var r, out var g, out var b))
        {
            brightness = (saturation = (hue = 0.0));
            return false;
        }
        red = (int)(r * 255.0);
        green = (int)(g * 255.0);
        blue = (int)(b * 255.0);
        GetMinMax(out var min, out var max, red, green, blue);
        if (red == green && green == blue)
        {
            hue = 0.0;
            saturation = 0.0;
        }
        else
        {
            double delta = max - min;
            // The hue sector is chosen by which channel is largest: pure red (255, 0, 0) gives (0
            // - 0) / 255 = 0, pure green gives 0 + 2 = 2, and multiplying by 60 gives 0 and 120
            // degrees.
            hue = ((red != max) ? ((green != max) ? ((double)(red - green) / delta + 4.0) : ((double)(blue - red) / delta + 2.0)) : ((double)(green - blue) / delta));
            hue *= 60.0;
            if (hue < 0.0)
            {
                hue += 360.0;
            }
            // Saturation divides by max + min for darker colors and by 510 - max - min for lighter
            // ones; for (255, 0, 0) the sum is 255, so saturation is 255 / 255 = 1 and lightness
            // is 255 / 510 = 0.5.
            int divisor = (double)max + (double)min <= 255.0 ? max + min : 510 - max - min;
            saturation = (double)(max - min) / ((double)divisor * 1.0);
        }
        brightness = ((double)max + (double)min) / 510.0;
        return true;
    }

    /// <summary>
    /// IndexerName only changes the compiled name of the indexer; C# callers still write color[i].
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Z")]
    public readonly double this[int index]
    {
        get
        {
            if (index < 0 || index >= klw().Length)
            {
                throw new ArgumentOutOfRangeException(kH.Z(479310794));
            }
            return klw()[index];
        }
    }

    public readonly dG? kly()
    {
        return y;
    }

    /// <summary>
    /// Conversion is delegated to the space's three-output BXFgZ overload; without a space the
    /// outputs are NaN and the result is false.
    /// </summary>
    public readonly bool u(out double R, out double G, out double B)
    {
        if (Z() != null)
        {
            return Z().BXFgZ(klw(), out R, out G, out B);
        }
        B = double.NaN;
        G = B;
        R = B;
        return false;
    }

    public override string ToString()
    {
        if (klx())
        {
            return kH.Z(479310785);
        }
        // The color is checked against the PG constants in order, and the first match returns its
        // fixed text; that check uses Equals and therefore RGB comparison.
        if (PG.Z.Equals(this))
        {
            return kH.Z(479310837);
        }
        if (PG.u.Equals(this))
        {
            return kH.Z(479310825);
        }
        if (PG.C.Equals(this))
        {
            return kH.Z(479310364);
        }
        if (PG.y.Equals(this))
        {
            return kH.Z(479310352);
        }
        if (PG.U.Equals(this))
        {
            return kH.Z(479310342);
        }
        if (PG.b.Equals(this))
        {
            return kH.Z(479310394);
        }
        if (PG.D.Equals(this))
        {
            return kH.Z(479310385);
        }
        if (PG.t.Equals(this))
        {
            return kH.Z(479310372);
        }
        if (PG.M.Equals(this))
        {
            return kH.Z(479310422);
        }
        // Anything else prints the color space, a separator, and then each component joined with
        // that separator, so a color with no components ends with a bare separator.
        return $"{Z()}{kH.Z(479572821)}" + ((klw().Length == 0) ? string.Empty : string.Join(kH.Z(479572821), (from v in klw()
                                                                                                   select v.ToString()).ToArray()));
    }

    public bool Equals(XG other)
    {
        if (klx())
        {
            return other.klx();
        }
        // Patterns are compared by reference, so two distinct pattern objects never compare equal,
        // even if they look alike.
        if ((object)kly() != (object)other.kly())
        {
            return false;
        }
        if (kly() != null)
        {
            // With a pattern, the raw components must match element by element.
            return klw().SequenceEqual(other.klw());
        }
        // Without a pattern, colors are equal when both convert to exactly the same RGB triple, so
        // colors in different spaces can be equal; if either conversion fails, the result is
        // false.
        if (u(out var R, out var G, out var B) && other.u(out var R2, out var G2, out var B2) && R == R2 && G == G2)
        {
            return B == B2;
        }
        return false;
    }

    public override bool Equals(object? obj)
    {
        if (obj is XG)
        {
            XG other = (XG)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(XG left, XG right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(XG left, XG right)
    {
        return !left.Equals(right);
    }

    /// <summary>
    /// Takes hue as a fraction of a turn, since the channels are offset by one third, plus
    /// saturation and lightness in [0, 1].
    /// </summary>
    internal static XG u(double hue, double saturation, double brightness)
    {
        double blue;
        double green;
        double red;
        if (brightness == 0.0)
        {
            red = (blue = (green = 0.0));
        }
        else if (saturation == 0.0)
        {
            red = (blue = (green = brightness));
        }
        else
        {
            // For hue 0, saturation 1 and lightness 0.5: high is 0.5 * 2 = 1 and low is 0, red's t
            // = 1/3 falls in the high band, green's t = 0 gives 0, and blue's t = 2/3 gives low,
            // so the result is (1, 0, 0).
            double high = ((!(brightness <= 0.5)) ? (brightness + saturation - brightness * saturation) : (brightness * (1.0 + saturation)));
            double low = 2.0 * brightness - high;
            double[] array = new double[3]
            {
            hue + 0.3333333333333333,
            hue,
            hue - 0.3333333333333333
            };
            double[] rgb = new double[3];
            for (int i = 0; i < 3; i++)
            {
                // Each channel's offset hue is wrapped once by adding or subtracting 1 before the
                // four-band piecewise ramp is applied.
                if (array[i] < 0.0)
                {
                    array[i] += 1.0;
                }
                if (array[i] > 1.0)
                {
                    array[i] -= 1.0;
                }
                if (6.0 * array[i] < 1.0)
                {
                    rgb[i] = low + (high - low) * array[i] * 6.0;
                }
                else if (2.0 * array[i] < 1.0)
                {
                    rgb[i] = high;
                }
                else if (3.0 * array[i] < 2.0)
                {
                    rgb[i] = low + (high - low) * (0.6666666666666666 - array[i]) * 6.0;
                }
                else
                {
                    rgb[i] = low;
                }
            }
            red = rgb[0];
            green = rgb[1];
            blue = rgb[2];
        }
        // Equal channels come back as a one-component color in the space the one-argument factory
        // uses; otherwise the result is a three-component color in the space the three-argument
        // factory uses.
        if (!(red == green) || !(green == blue))
        {
            return new XG(BX.u(), red, green, blue);
        }
        return new XG(BX.Z(), red);
    }

}
