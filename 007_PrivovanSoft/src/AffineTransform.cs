/// <summary>
/// Mutable value type holding six double elements, A through F, each with a readonly getter and a
/// plain setter. It has no arithmetic of its own. Because it is a struct, assigning it copies all
/// six values, so a setter called on a copy leaves the source unchanged.
/// </summary>
internal struct AffineTransform
{
	private double elementA;
	private double elementB;
	private double elementC;
	private double elementD;
	private double elementE;
	private double elementF;

	public readonly double GetElementA()
	{
		return elementA;
	}

	public void SetElementA(double value)
	{
		elementA = value;
	}

	public readonly double GetElementB()
	{
		return elementB;
	}

	public void SetElementB(double value)
	{
		elementB = value;
	}

	public readonly double GetElementC()
	{
		return elementC;
	}

	public void SetElementC(double value)
	{
		elementC = value;
	}

	public readonly double GetElementD()
	{
		return elementD;
	}

	public void SetElementD(double value)
	{
		elementD = value;
	}

	public readonly double GetElementE()
	{
		return elementE;
	}

	public void SetElementE(double value)
	{
		elementE = value;
	}

	public readonly double GetElementF()
	{
		return elementF;
	}

	public void SetElementF(double value)
	{
		elementF = value;
	}
}
