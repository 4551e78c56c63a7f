/// <summary>
/// Describes a four-component CMYK color space whose initial color is (0,0,0,1) and whose
/// components each decode over 0 to 1. ToRgb turns a component array into red, green and blue by
/// weighting the corners of the unit CMYK hypercube. Each corner's weight is the product of either
/// c or 1−c for each of the four components. Each weight is multiplied by that corner's fixed RGB
/// contribution and added to the channels. Fifteen corners carry a contribution, and the corner
/// with all four components at 1 adds nothing.
/// </summary>
sealed class CmykColorSpace : VectorFactory
{
    /// <summary>
    /// Four (min,max) pairs, one per component. GetDefaultDecode returns this shared instance
    /// itself, so callers must not write into it.
    /// </summary>
    static readonly double[] DecodeRange = new double[]
    {
        0d,
        1d,
        0d,
        1d,
        0d,
        1d,
        0d,
        1d
    };
    readonly Vector initialColor;
    public CmykColorSpace() : base(null)
    {
        this.initialColor = new Vector(this, 0d, 0d, 0d, 1d);
    }
    public override Ji GetColorSpaceKind()
    {
        return Ji.DeviceCMYK;
    }
    public override int GetComponentCount()
    {
        return 4;
    }
    internal override Vector GetInitialColor()
    {
        return this.initialColor;
    }
    internal override double[] GetDefaultDecode()
    {
        return CmykColorSpace.DecodeRange;
    }
    /// <summary>
    /// Any array whose length is not 4 gives NaN outputs and false; otherwise the method returns
    /// true.
    /// </summary>
    internal override bool ToRgb(double[] components, out double red, out double green, out double blue)
    {
        if (components.Length != 4)
        {
            red = (green = (blue = double.NaN));
            return false;
        }
        double num3 = components[0];
        double num4 = components[1];
        double num5 = components[2];
        double num6 = components[3];
        // These complements build the corner weights, and the sixteen weights always sum to 1. For
        // example, (0,0,0,1) gives weight 1 only to the black-only corner, which yields about red
        // 0.1373, green 0.1216 and blue 0.1255.
        double num7 = 1.0 - num3;
        double num8 = 1.0 - num4;
        double num9 = 1.0 - num5;
        double num10 = 1.0 - num6;
        // The corner with no ink seeds all three channels at full weight, so (0,0,0,0) yields
        // (1,1,1).
        double num11 = num7 * num8 * num9 * num10;
        double num18 = num11;
        double num17 = num18;
        double num16 = num18;
        double num15 = num18;
        // A corner with no coefficient for a channel is left out of that channel's sum, so it adds
        // zero there.
        num11 = num7 * num8 * num9 * num6;
        num15 += 0.13729999959468842 * num11;
        num16 += 0.12160000205039978 * num11;
        num17 += 0.12549999356269836 * num11;
        num11 = num7 * num8 * num5 * num10;
        num15 += num11;
        num16 += 0.9490000009536743 * num11;
        num11 = num7 * num8 * num5 * num6;
        num15 += 0.10980000346899033 * num11;
        num16 += 0.10199999809265137 * num11;
        num11 = num7 * num4 * num9 * num10;
        num15 += 0.9254999756813049 * num11;
        num17 += 0.5490000247955322 * num11;
        num11 = num7 * num4 * num9 * num6;
        num15 += 0.1412000060081482 * num11;
        num11 = num7 * num4 * num5 * num10;
        num15 += 0.9294000267982483 * num11;
        num16 += 0.10980000346899033 * num11;
        num17 += 0.1412000060081482 * num11;
        num11 = num7 * num4 * num5 * num6;
        num15 += 0.13330000638961792 * num11;
        num11 = num3 * num8 * num9 * num10;
        num16 += 0.6783999800682068 * num11;
        num17 += 0.9373000264167786 * num11;
        num11 = num3 * num8 * num9 * num6;
        num16 += 0.058800000697374344 * num11;
        num17 += 0.1412000060081482 * num11;
        num11 = num3 * num8 * num5 * num10;
        num16 += 0.6510000228881836 * num11;
        num17 += 0.31369999051094055 * num11;
        num11 = num3 * num8 * num5 * num6;
        num16 += 0.07450000196695328 * num11;
        num11 = num3 * num4 * num9 * num10;
        num15 += 0.18039999902248383 * num11;
        num16 += 0.19220000505447388 * num11;
        num17 += 0.5724999904632568 * num11;
        num11 = num3 * num4 * num9 * num6;
        num17 += 0.007799999788403511 * num11;
        num11 = num3 * num4 * num5 * num10;
        num15 += 0.2117999941110611 * num11;
        num16 += 0.211899995803833 * num11;
        num17 += 0.22349999845027924 * num11;
        // Each channel sum goes through sG.Z with bounds 0.0 and 1.0 before it is returned.
        red = sG.Z(num15, 0.0, 1.0);
        green = sG.Z(num16, 0.0, 1.0);
        blue = sG.Z(num17, 0.0, 1.0);
        return true;
    }
}
