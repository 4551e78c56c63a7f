/// <summary>
/// Converts four-component CMYK values to RGB by multilinear interpolation over the corners of the
/// unit CMYK cube, where each corner holds a fixed RGB triple. The default color and the shared
/// decode array match the four-component layout that the conversion expects.
/// </summary>
internal sealed class CmykColorSpace : ColorSpaceBase
{
    private static readonly double[] defaultDecode;
    private readonly ColorInstance defaultColor;

    public CmykColorSpace() : base(null)
    {
        this.defaultColor = new ColorInstance(this, 0.0, 0.0, 0.0, 1.0);
    }

    static CmykColorSpace()
    {
        // There are four 0-to-1 pairs, one for each component. The array is static and every
        // instance returns it directly, so all callers share one array.
        defaultDecode = new[] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
    }

    public override ColorSpaceKind Kind => ColorSpaceKind.DeviceCMYK;

    public override int ComponentCount => 4;

    internal override ColorInstance DefaultColor => this.defaultColor;

    internal override double[] DefaultDecode => defaultDecode;

    internal override bool ConvertToRgb(double[] components, out double red, out double green, out double blue)
    {
        if (components.Length != 4)
        {
            // Input of the wrong length sets the outputs to NaN and returns false instead of
            // throwing.
            red = green = blue = double.NaN;
            return false;
        }
        double c = components[0];
        double m = components[1];
        double y = components[2];
        double k = components[3];
        double c1 = 1.0 - c;
        double m1 = 1.0 - m;
        double y1 = 1.0 - y;
        double k1 = 1.0 - k;
        // Each weight multiplies either x or 1 - x for every component, so for inputs in 0..1 the
        // weights of all corners sum to 1. For example, c = m = y = k = 0 makes this weight 1 and
        // every other weight 0, which gives r = g = b = 1.
        double weight = c1 * m1 * y1 * k1;
        double r = weight;
        double g = weight;
        double b = weight;
        // With c = m = y = 0 and k = 1, this is the only nonzero weight, so the result is exactly
        // the three factors on this line. The default color lands on this case.
        weight = c1 * m1 * y1 * k; r += 0.13729999959468842 * weight; g += 0.12160000205039978 * weight; b += 0.12549999356269836 * weight;
        weight = c1 * m1 * y * k1; r += weight; g += 0.9490000009536743 * weight;
        weight = c1 * m1 * y * k; r += 0.10980000346899033 * weight; g += 0.10199999809265137 * weight;
        weight = c1 * m * y1 * k1; r += 0.9254999756813049 * weight; b += 0.5490000247955322 * weight;
        weight = c1 * m * y1 * k; r += 0.1412000060081482 * weight;
        weight = c1 * m * y * k1; r += 0.9294000267982483 * weight; g += 0.10980000346899033 * weight; b += 0.1412000060081482 * weight;
        weight = c1 * m * y * k; r += 0.13330000638961792 * weight;
        weight = c * m1 * y1 * k1; g += 0.6783999800682068 * weight; b += 0.9373000264167786 * weight;
        weight = c * m1 * y1 * k; g += 0.058800000697374344 * weight; b += 0.1412000060081482 * weight;
        weight = c * m1 * y * k1; g += 0.6510000228881836 * weight; b += 0.31369999051094055 * weight;
        weight = c * m1 * y * k; g += 0.07450000196695328 * weight;
        weight = c * m * y1 * k1; r += 0.18039999902248383 * weight; g += 0.19220000505447388 * weight; b += 0.5724999904632568 * weight;
        weight = c * m * y1 * k; b += 0.007799999788403511 * weight;
        // The corner where all four components are 1 has no term, so it adds nothing to any
        // channel.
        weight = c * m * y * k1; r += 0.2117999941110611 * weight; g += 0.211899995803833 * weight; b += 0.22349999845027924 * weight;
        red = MathHelper.Z(r, 0.0, 1.0);
        green = MathHelper.Z(g, 0.0, 1.0);
        blue = MathHelper.Z(b, 0.0, 1.0);
        return true;
    }
}
