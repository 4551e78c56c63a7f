/// <summary>
/// Stores four double bounds and reports path element kind 3. The constructor takes xMin, yMin,
/// xMax and yMax in that order, and CloneBounds passes them back in the same order.
/// </summary>
internal sealed class RectangleBounds : PathElement
{
	private double xMin;

	private double yMax;

	private double yMin;

	private double xMax;

	internal RectangleBounds(double xMin, double yMin, double xMax, double yMax)
	{
		this.xMin = xMin;
		this.yMin = yMin;
		this.xMax = xMax;
		this.yMax = yMax;
	}

	public double GetXMin()
	{
		return xMin;
	}

	public double GetYMax()
	{
		return yMax;
	}

	public double GetYMin()
	{
		return yMin;
	}

	public double GetXMax()
	{
		return xMax;
	}

	public override PathElementKind YaFgZ()
	{
		return (PathElementKind)3;
	}

	internal override PathElement CloneBounds()
	{
		return new RectangleBounds(GetXMin(), GetYMin(), GetXMax(), GetYMax());
	}
}
