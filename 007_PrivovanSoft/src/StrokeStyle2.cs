/// <summary>
/// Holds display settings whose allowed values depend on the LoadMode fixed at construction. The
/// setters clamp numbers and throw NotSupportedException for values the kind does not accept.
/// </summary>
internal sealed class StrokeStyle2
{
	private LoadMode kind;

	private int level;

	private DisplayMode mode;

	private AzKind pattern;

	private BorderStyle2 cap;

	private int repeat;

	internal StrokeStyle2(LoadMode kind)
	{
		this.kind = kind;
		// Plot starts hidden, and every other kind starts floating inside.
		if (kind == LoadMode.Plot)
		{
			mode = DisplayMode.NotVisible;
			cap = BorderStyle2.NotVisible;
		}
		else
		{
			mode = DisplayMode.FloatingInside;
			cap = BorderStyle2.FloatingInside;
		}
		pattern = AzKind.ReservedValue0;
		repeat = 1;
	}

	internal LoadMode Kind()
	{
		return kind;
	}

	public int Level()
	{
		return level;
	}

	public void Level(int value)
	{
		// The value is clamped to the range 0 to 4, so 7 becomes 4 and −2 becomes 0.
		level = System.Math.Max(0, System.Math.Min(4, value));
	}

	public DisplayMode Mode()
	{
		return mode;
	}

	public void Mode(DisplayMode value)
	{
		// Plot accepts only Default or NotVisible, and every other kind accepts only
		// FloatingInside or FloatingOutside.
		if (kind == LoadMode.Plot)
		{
			if (value != DisplayMode.Default && value != DisplayMode.NotVisible)
			{
				throw new System.NotSupportedException();
			}
		}
		else if (value != DisplayMode.FloatingInside && value != DisplayMode.FloatingOutside)
		{
			throw new System.NotSupportedException();
		}
		mode = value;
	}

	public AzKind Pattern()
	{
		return pattern;
	}

	public void Pattern(AzKind value)
	{
		// Only the Value kind rejects ValuesReversed.
		if (kind == LoadMode.Value && value == AzKind.ValuesReversed)
		{
			throw new System.NotSupportedException();
		}
		pattern = value;
	}

	public BorderStyle2 Cap()
	{
		return cap;
	}

	public void Cap(BorderStyle2 value)
	{
		// The same six values are accepted for every kind.
		switch (value)
		{
		case BorderStyle2.NotVisible:
		case BorderStyle2.FloatingInside:
		case BorderStyle2.FloatingOutside:
		case BorderStyle2.FloatingFarAway:
		case BorderStyle2.WithData:
		case BorderStyle2.BasedOnConfig:
			break;
		default:
			throw new System.NotSupportedException();
		}
		cap = value;
	}

	public int Repeat()
	{
		return repeat;
	}

	public void Repeat(int value)
	{
		// At least 1, so 0 or a negative value becomes 1.
		repeat = System.Math.Max(1, value);
	}

	internal StrokeStyle2 Clone()
	{
		// The setters only assign fields, so changing the copy leaves the original unchanged.
		return (StrokeStyle2)MemberwiseClone();
	}
}
