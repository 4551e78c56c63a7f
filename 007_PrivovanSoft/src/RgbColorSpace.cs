/*
 * Describes a three-component RGB colour space whose components each decode over 0 to 1 and whose
 * initial colour is all zeros.
 */
#nullable disable

#pragma warning disable 1591

internal sealed class RgbColorSpace : ColorSpaceBase
{
  private static readonly double[] decodeRanges;
  private readonly ColorInstance initialColor;

  public RgbColorSpace()
    : base(null)
  {
    this.initialColor = new ColorInstance((ColorSpaceBase) this, 0d, 0d, 0d);
  }

  static RgbColorSpace()
  {
    // One static array is shared by all instances and returned as is by DecodeRanges.
    RgbColorSpace.decodeRanges = new double[] { 0d, 1d, 0d, 1d, 0d, 1d };
  }

  public override ColorSpaceKind Kind => ColorSpaceKind.DeviceRGB;

  public override int ComponentCount => 3;

  internal override ColorInstance InitialColor => this.initialColor;

  internal override double[] DecodeRanges => RgbColorSpace.decodeRanges;

  internal override bool TryGetComponents(double[] components, out double red, out double green, out double blue)
  {
    // Exactly three components are required; any other length yields NaN for all three and returns
    // false. The values themselves are not range-checked.
    if (components.Length != 3)
    {
      red = green = blue = double.NaN;
      return false;
    }
    red = components[0];
    green = components[1];
    blue = components[2];
    return true;
  }
}
