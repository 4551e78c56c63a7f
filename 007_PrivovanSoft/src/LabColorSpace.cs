using System;
using System.Linq;

internal sealed class LabColorSpace : ColorSpaceBase
{
    private LabColorSpace(ElementList array) : base(array) { }

    static LabColorSpace()
    {
        defaultRange = new double[] { -100, 100, -100, 100 };
        zeroVector = new double[3];
    }

    /// <summary>
    /// This is the inverse of the CIE Lab f function. Above 6/29 (0.2069) it cubes the value; below
    /// it, it uses the linear part 3·(6/29)²·(v − 4/29).
    /// </summary>
    private static double InverseF(double value) => value >= 0.20689655172413793 ? value * value * value : 0.12841854934601665 * (value - 0.13793103448275862);

    private static readonly double[] defaultRange;
    private static readonly double[] zeroVector;

    public override ColorSpaceKind Kind => ColorSpaceKind.Lab;

    private ChainedDictionary GetDictionary() => (ChainedDictionary)PdfArrayHelper.C(PdfConverter.knf((IPdfElement)this), 1, new PdfTypeKind[] { PdfTypeKind.Dictionary });

    public override int ComponentCount => 3;

    /// <summary>Gets the three white point values of the Lab color space.</summary>
    public double[] GetWhitePoint() => ((ElementList)PdfDictionaryHelper.C(this.GetDictionary(), PdfNames.Od, new PdfTypeKind[] { PdfTypeKind.Array })).Select(item => ((PdfNumber)item).Z()).ToArray();

    /// <summary>Gets three optional values of the Lab color space, or zeros when they are absent.</summary>
    public double[] GetRanges() => PdfDictionaryHelper.C(this.GetDictionary(), PdfNames.ch, true, new PdfTypeKind[] { PdfTypeKind.Array }) is ElementList array ? array.Select(item => ((PdfNumber)item).Z()).ToArray() : zeroVector;

    /// <summary>Gets the ranges of the a and b components, or -100 to 100 for each when they are absent.</summary>
    public double[] GetDefaultRanges() => PdfDictionaryHelper.C(this.GetDictionary(), PdfNames.NR, true, new PdfTypeKind[] { PdfTypeKind.Array }) is ElementList array ? array.Select(item => ((PdfNumber)item).Z()).ToArray() : defaultRange;

    internal override bool ConvertToRgb(double[] components, out double red, out double green, out double blue)
    {
        double lightness = components[0];
        double a = components[1];
        double b = components[2];
        // For example, L=100 and a=b=0 give fx=fy=fz=1, so XYZ equals the white point.
        double fy = (lightness + 16.0) / 116.0;
        double fx = fy + a / 500.0;
        double fz = fy - b / 200.0;
        double x = this.GetWhitePoint()[0] * InverseF(fx);
        double y = this.GetWhitePoint()[1] * InverseF(fy);
        double z = this.GetWhitePoint()[2] * InverseF(fz);
        // This is an XYZ to linear sRGB matrix, with each channel scaled by its own factor.
        red = (3.240449 * x + -1.537136 * y + -0.498531 * z) * 0.830026;
        green = (-0.969265 * x + 1.876011 * y + 0.041556 * z) * 1.05452;
        blue = (0.055643 * x + -0.204026 * y + 1.057229 * z) * 1.1003;
        // Each channel is clamped to 0–1 and then passed through a square root, which brightens
        // mid tones. For example, 0.25 becomes 0.5.
        red = Math.Sqrt(MathHelper.Z(red, 0.0, 1.0));
        green = Math.Sqrt(MathHelper.Z(green, 0.0, 1.0));
        blue = Math.Sqrt(MathHelper.Z(blue, 0.0, 1.0));
        return true;
    }

    internal override ColorInstance DefaultColor => new ColorInstance(this, (ColorPattern)null, Enumerable.Repeat(0.0, this.ComponentCount).ToArray());

    /// <summary>
    /// The decode array is L over 0–100 followed by the a and b ranges. The default is
    /// [0,100,-100,100,-100,100].
    /// </summary>
    internal override double[] DefaultDecode => new double[] { 0, 100 }.Concat(this.GetDefaultRanges()).ToArray();

    /// <summary>Creates a Lab color space from a given color space array.</summary>
    /// <param name="array">The color space array.</param>
    /// <returns>The color space that belongs to the array.</returns>
    public static LabColorSpace FromDictionary(ElementList array) => PdfConverter.Z<LabColorSpace>((IPdfContainer)array, () => new LabColorSpace(array));
}
