/// <summary>
/// Three-component RGB device color space with black as its initial color and a decode range of 0
/// to 1 per component; TryGetValues maps three values directly to red, green and blue.
/// </summary>
internal sealed class DeviceRgbColorSpace : TypedValue
{
	// Fields
	private static readonly double[] DefaultDecode = new double[]
	{
		0.0,
		1.0,
		0.0,
		1.0,
		0.0,
		1.0
	};
	// Constructors
	public DeviceRgbColorSpace() : base(null)
	{
		((TypedValue)this).InitialColor = new ColorValue((TypedValue)this, 0.0, 0.0, 0.0);
	}
#nullable disable

	// Properties
	public override ColorSpaceKind2 GetColorSpace()
	{
		return ColorSpaceKind2.DeviceRGB;
	}

	public override int GetComponentCount()
	{
		return 3;
	}

	internal override ColorValue GetInitialColor()
	{
		return ((TypedValue)this).InitialColor;
	}

	internal override double[] GetDefaultDecode()
	{
		return DeviceRgbColorSpace.DefaultDecode;
	}

	internal override bool TryGetValues(double[] values, out double red, out double green, out double blue)
	{
		// Any count other than three sets every channel to NaN and returns false.
		if (values.Length != 3)
		{
			red = green = (blue = double.NaN);
			return false;
		}
		red = values[0];
		green = values[1];
		blue = values[2];
		return true;
	}
}
#nullable restore 
