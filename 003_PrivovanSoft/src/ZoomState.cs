/// <summary>
/// Zoom snapshot with read-only fields: a section, a scale, a visibility flag, and a ratio stored
/// both raw and as whole twentieths. Equality and hashing use the twentieths, not the raw ratio.
/// </summary>
internal sealed class ZoomState
{
	private readonly CellAlignment section;

	private readonly double scale;

	private readonly bool visible;

	private readonly int steps;

	private readonly double rawRatio;

	public ZoomState(CellAlignment section, double scale, double rawRatio, bool visible)
	{
		this.section = section;
		this.scale = scale;
		this.rawRatio = rawRatio;
		// Truncates toward zero. Ratios 0.36 and 0.39 both give 7, so states that differ only
		// there compare equal; -0.39 gives -7.
		steps = (int)(rawRatio * 20.0);
		this.visible = visible;
	}

	public ZoomState()
	{
		// Scale defaults to 1.0, with zero steps and ratio, and not visible.
		scale = 1.0;
	}

	public CellAlignment Section()
	{
		return section;
	}

	public double Scale()
	{
		return scale;
	}

	public bool Visible()
	{
		return visible;
	}

	public int Steps()
	{
		return steps;
	}

	public double RawRatio()
	{
		return rawRatio;
	}

	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		ZoomState other = obj as ZoomState;
		if (other != null && other.Section() == Section() && other.Scale() == Scale() && other.Steps() == Steps())
		{
			return other.Visible() == Visible();
		}
		return false;
	}

	public override int GetHashCode()
	{
		// The hash combines the same values that Equals compares.
		unchecked
		{
			int hash = System.Collections.Generic.EqualityComparer<CellAlignment>.Default.GetHashCode(section);
			hash = hash * 31 + scale.GetHashCode();
			hash = hash * 31 + steps;
			hash = hash * 31 + (visible ? 1 : 0);
			return hash;
		}
	}

	public bool IsFullPage()
	{
		return Section().IsFullPage();
	}
}
