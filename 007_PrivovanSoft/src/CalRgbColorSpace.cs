/*
 * Describes a three-component colour space of kind CalRGB: it reports three components, a default
 * range of 0 to 1 for each, and an initial colour of all zeros, and it splits a value array into
 * three separate numbers.
 */
using System.Linq;

internal sealed class CalRgbColorSpace : TypedValue
{
    CalRgbColorSpace(NodeList2 node) : base(node) { }
    public static CalRgbColorSpace ParseFrom(NodeList2 node) => ElementExtensions2.GetOrCreate<CalRgbColorSpace>(node, () => new CalRgbColorSpace(node));
    static readonly double[] defaultRanges = new double[] {0, 1, 0, 1, 0, 1};
    public override ColorSpaceKind2 ColorSpaceType() => ColorSpaceKind2.CalRGB;
    public override int ComponentCount() => 3;
    internal override ColorValue GetInitialColor() => new(this, null, Enumerable.Repeat((double)0, ComponentCount()).ToArray());
    internal override double[] GetDefaultRanges() => defaultRanges;
    internal override bool TryGetValues(double[] values, out double first, out double second, out double third)
    {
        // Any length other than 3 sets all three outputs to NaN and returns false, so callers must
        // check the result before using them.
        if (values.Length != 3)
        {
            first = second = third = double.NaN;
            return false;
        }
        else
        {
            first = values[0];
            second = values[1];
            third = values[2];
            return true;
        }
    }
}
