/// <summary>
/// Models a one-component device gray color space: the initial color is a single 0.0 component, the
/// default decode range is 0 to 1, and conversion to RGB copies the gray value into all three
/// channels.
/// </summary>
internal sealed class GrayColorSpace : VectorFactory
{
    /// <summary>
    /// One array is shared by every instance and returned directly by DefaultDecode, so a change to
    /// it affects them all.
    /// </summary>
    private static readonly double[] DefaultRange = new double[2] { 0.0, 1.0 };

    private readonly Vector initialColor;

    public override ColorSpaceFamily Family
    {
        get { return ColorSpaceFamily.DeviceGray; }
    }

    public override int ComponentCount
    {
        get { return 1; }
    }

    internal override Vector InitialColor
    {
        get { return initialColor; }
    }

    internal override double[] DefaultDecode
    {
        get { return DefaultRange; }
    }

    public GrayColorSpace()
        : base(null)
    {
        initialColor = new Vector(this, 0.0);
    }

    internal override bool TryConvertToRgb(double[] components, out double red, out double green, out double blue)
    {
        // Any other component count gives NaN for each channel and false; for example, {0.5} gives
        // red, green and blue of 0.5.
        if (components.Length != 1)
        {
            red = (green = (blue = double.NaN));
            return false;
        }
        red = components[0];
        green = components[0];
        blue = components[0];
        return true;
    }
}
