/*
 * Represents a three-component CalRGB color space whose RGB conversion copies the components
 * straight through, and whose instances come from SharedObjectCache keyed by the given context
 * rather than from the private constructor.
 */
using System.Linq;

#region lib/PdfFocus/ColorSpace/CalRgbColorSpace.cs
internal sealed class CalRgbColorSpace : ColorSpace
{
    private static readonly double[] defaultDecode;

    private CalRgbColorSpace(ColorSpaceContext context)
        : base(context)
    {
    }

    public override ColorSpaceFamily Family
    {
        get { return ColorSpaceFamily.CalRGB; }
    }

    public override int ComponentCount
    {
        get { return 3; }
    }

    internal override ColorValue InitialColor
    {
        // Builds a fresh array per call, so the initial color is black (0, 0, 0).
        get { return new ColorValue(this, null, Enumerable.ToArray(Enumerable.Repeat(0.0, ComponentCount))); }
    }

    internal override double[] DefaultDecode
    {
        get { return defaultDecode; }
    }

    internal override bool TryGetRgb(double[] components, out double red, out double green, out double blue)
    {
        // Any other length gives NaN for all three outputs; no calibration is applied.
        if (components.Length != 3)
        {
            red = (green = (blue = double.NaN));
            return false;
        }
        red = components[0];
        green = components[1];
        blue = components[2];
        return true;
    }

    public static CalRgbColorSpace Create(ColorSpaceContext context)
    {
        return SharedObjectCache.GetOrCreate<CalRgbColorSpace>(context, () => new CalRgbColorSpace(context));
    }

    static CalRgbColorSpace()
    {
        // Holds one min/max pair per component, so every channel decodes over 0 to 1.
        defaultDecode = new double[6] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
    }
}
#endregion
