/// <summary>
/// A stateless CloneableBase that reports ColorSpaceTag.Default and copies itself as a new
/// instance.
/// </summary>
internal sealed class DeviceFallback : CloneableBase
{
	internal DeviceFallback()
	{
	}

	public override ColorSpaceTag GetTag()
	{
		return ColorSpaceTag.Default;
	}

	internal override CloneableBase CreateCopy()
	{
		return new DeviceFallback();
	}
}
