/// <summary>
/// A one-component gray color space. Its initial color is 0, its components decode over the range 0
/// to 1, and TryGetValues turns a gray value into RGB by copying it to all three channels.
/// </summary>
internal sealed class GrayColorSpace : TypedValue
{
    public GrayColorSpace() : base((VisitableNode)null)
    {
        this.initialColor = new ColorValue(this, (double)0);
    }

    public override ColorSpaceKind2 GetKind()
    {
        return ColorSpaceKind2.DeviceGray;
    }

    public override int GetComponentCount()
    {
        return 1;
    }

    internal override ColorValue GetInitialColor()
    {
        return this.initialColor;
    }

    internal override double[] GetDecodeRange()
    {
        return GrayColorSpace.DecodeRange;
    }

    internal override bool TryGetValues(double[] components, out double red, out double green, out double blue)
    {
        // Any other component count is rejected with NaN in all three outputs. For example, {0.5}
        // gives RGB (0.5, 0.5, 0.5).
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

    private static readonly double[] DecodeRange = new double[]
    {
        (double)0,
        (double)1
    };
}
