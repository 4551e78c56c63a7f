/// <summary>
/// Export options whose CreateNode returns a new HtmlBookWriter on each call. Defaults are
/// Style.Default, left alignment, left-to-right, precision 2, a null format and enabled. Precision
/// is clamped to 1..9, so 0 stores 1 and 12 stores 9. The style is read back through GetSourcePath.
/// </summary>
internal sealed class TextOptions2 : ExportOptions3
{
	private Style style;

	private Alignment8 alignment;

	private Direction direction;

	private int precision;

	private bool enabled;

	private Format format;

	public TextOptions2()
	{
		Style(global::Style.Default);
		Alignment(Alignment8.Left);
		Direction(global::Direction.LeftToRight);
		Precision(2);
		Format(null);
		SetEnabled(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override IStreamSerializer CreateNode()
	{
		return new HtmlBookWriter();
	}

	public Style GetSourcePath()
	{
		return style;
	}

	public void Style(Style value)
	{
		style = value;
	}

	public Alignment8 Alignment()
	{
		return alignment;
	}

	public void Alignment(Alignment8 value)
	{
		alignment = value;
	}

	public Direction Direction()
	{
		return direction;
	}

	public void Direction(Direction value)
	{
		direction = value;
	}

	public int Precision()
	{
		return precision;
	}

	public void Precision(int value)
	{
		precision = System.Math.Max(1, System.Math.Min(9, value));
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public Format Format()
	{
		return format;
	}

	public void Format(Format value)
	{
		format = value;
	}
}
