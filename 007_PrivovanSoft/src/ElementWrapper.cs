/// <summary>
/// Holds one PointD reported under the MaskBits category; Clone builds a new wrapper around the
/// same point.
/// </summary>
internal sealed class ElementWrapper : CloneableBase
{
	private PointD point;

	internal ElementWrapper(PointD point)
	{
		this.point = point;
	}

	public PointD Inner()
	{
		return point;
	}

	public override ColorSpaceTag Category
	{
		get
		{
			return ColorSpaceTag.MaskBits;
		}
	}

	internal override CloneableBase Clone()
	{
		return new ElementWrapper(Inner());
	}
}
