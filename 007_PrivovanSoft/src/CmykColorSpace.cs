/// <summary>
/// DeviceCMYK color space with four components, each decoded over 0 to 1, whose initial color is
/// C=M=Y=0, K=1. TryGetValues maps CMYK to RGB by multilinear interpolation over the 16 corners of
/// the CMYK unit hypercube. Each corner's weight is the product of c or 1−c, m or 1−m, y or 1−y and
/// k or 1−k, and that weight scales a fixed RGB triple added to the sums. Corners whose triple is
/// all zero are left out.
/// </summary>
internal sealed class CmykColorSpace : TypedValue
{
	private static readonly double[] defaultDecode = new double[8] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };

	public override ColorSpaceKind2 GetColorSpaceKind() => ColorSpaceKind2.DeviceCMYK;

	public override int GetComponentCount() => 4;

	internal override ColorValue GetInitialColor() => MatrixValue;

	internal override double[] GetDecodeRanges() => defaultDecode;

	public CmykColorSpace()
		: base(null)
	{
		MatrixValue = new ColorValue(this, 0.0, 0.0, 0.0, 1.0);
	}

	internal override bool TryGetValues(double[] components, out double red, out double green, out double blue)
	{
		// Any component count other than four yields NaN for all three outputs and false.
		if (components.Length != 4)
		{
			blue = (green = (red = double.NaN));
			return false;
		}
		double c = components[0];
		double m = components[1];
		double y = components[2];
		double k = components[3];
		double notC = 1.0 - c;
		double notM = 1.0 - m;
		double notY = 1.0 - y;
		double notK = 1.0 - k;
		// All-zero CMYK gives this weight 1 and every other weight 0, so RGB is (1,1,1); K=1 alone
		// leaves only the next weight at 1, giving about (0.137,0.122,0.126).
		double weight = notC * notM * notY * notK;
		double r = weight;
		double g = weight;
		double b = weight;
		weight = notC * notM * notY * k;
		r += 0.1373f * weight;
		g += 0.1216f * weight;
		b += 0.1255f * weight;
		weight = notC * notM * y * notK;
		r += weight;
		g += 0.949f * weight;
		weight = notC * notM * y * k;
		r += 0.1098f * weight;
		g += 0.102f * weight;
		weight = notC * m * notY * notK;
		r += 0.9255f * weight;
		b += 0.549f * weight;
		weight = notC * m * notY * k;
		r += 0.1412f * weight;
		weight = notC * m * y * notK;
		r += 0.9294f * weight;
		g += 0.1098f * weight;
		b += 0.1412f * weight;
		weight = notC * m * y * k;
		r += 0.1333f * weight;
		weight = c * notM * notY * notK;
		g += 0.6784f * weight;
		b += 0.9373f * weight;
		weight = c * notM * notY * k;
		g += 0.0588f * weight;
		b += 0.1412f * weight;
		weight = c * notM * y * notK;
		g += 0.651f * weight;
		b += 0.3137f * weight;
		weight = c * notM * y * k;
		g += 0.0745f * weight;
		weight = c * m * notY * notK;
		r += 0.1804f * weight;
		g += 0.1922f * weight;
		b += 0.5725f * weight;
		weight = c * m * notY * k;
		b += 0.0078f * weight;
		weight = c * m * y * notK;
		r += 0.2118f * weight;
		g += 0.2119f * weight;
		b += 0.2235f * weight;
		// Inputs outside 0 to 1 can push sums out of range, so each channel is clamped.
		red = PathElement.Clamp(r, 0.0, 1.0);
		green = PathElement.Clamp(g, 0.0, 1.0);
		blue = PathElement.Clamp(b, 0.0, 1.0);
		return true;
	}
}
