/// <summary>
/// Holds seven measurements built from a FontReader's metrics and a PageRequest, or copied from
/// another instance with each measurement multiplied by a scale while the FontReader is shared. The
/// font-based constructor scales the preferred metrics by the request's load factor. It then picks
/// one of three branches for the bottom, top and extra values, based on the tracked and logged
/// flags. Inner width and the final top value are worked out afterwards from those choices. Every
/// field is read-only, so an instance never changes once built.
/// </summary>
internal sealed class BoxMetrics
{
	public BoxMetrics(BoxMetrics other, double scale)
	{
		this.source = other.GetSource();
		this.innerWidth = other.GetInnerWidth() * scale;
		this.outerWidth = other.GetOuterWidth() * scale;
		this.leftSpacing = other.GetLeftSpacing() * scale;
		this.rightSpacing = other.GetRightSpacing() * scale;
		this.topSpacing = other.GetTopSpacing() * scale;
		this.bottomSpacing = other.GetBottomSpacing() * scale;
		this.extraSpace = other.GetExtraSpace() * scale;
	}

	public BoxMetrics(FontReader font, PageRequest request)
	{
		this.source = font;
		double value = request.LoadFactor.Value;
		this.outerWidth = (double)(this.GetSource().PreferredAscender() + this.GetSource().PreferredLineGap()) * value;
		this.leftSpacing = (double)this.GetSource().PreferredDescender() * value;
		this.rightSpacing = (double)this.GetSource().PreferredHeight() * value;
		bool value2 = request.IsTracked.Value;
		// Tracked wins over logged: when both flags are set, only this branch runs. Extra space is
		// bottom times a font metric, so bottom has to be assigned first.
		if (value2)
		{
			this.bottomSpacing = value * (double)this.GetSource().StrikeoutSize();
			this.topSpacing = value * (double)this.GetSource().WinAscender();
			this.extraSpace = this.GetBottomSpacing() * (double)this.GetSource().SubscriptXSize();
		}
		else
		{
			bool value3 = request.IsLogged.Value;
			if (value3)
			{
				this.bottomSpacing = value * (double)this.GetSource().TypoDescender();
				this.topSpacing = value * (double)this.GetSource().TypoAscender();
				this.extraSpace = this.GetBottomSpacing() * (double)this.GetSource().WinDescender();
			}
			else
			{
				// With neither flag set, bottom and top both equal the load factor and no extra
				// space is added.
				this.bottomSpacing = (this.topSpacing = value);
				this.extraSpace = 0.0;
			}
		}
		// This reads the bottom value chosen above, so it has to stay after the branch; for
		// example, ascender plus gap of 1000 with a bottom of 0.5 gives 500.
		this.innerWidth = (double)(this.GetSource().PreferredAscender() + this.GetSource().PreferredLineGap()) * this.GetBottomSpacing();
		// Top is rescaled by MaxEntries as a percentage: 150 turns a top of 2.0 into 3.0.
		this.topSpacing = this.GetTopSpacing() * (request.MaxEntries.Value / 100.0);
	}

	public FontReader GetSource()
	{
		return this.source;
	}

	public double GetInnerWidth()
	{
		return this.innerWidth;
	}

	public double GetOuterWidth()
	{
		return this.outerWidth;
	}

	public double GetLeftSpacing()
	{
		return this.leftSpacing;
	}

	public double GetRightSpacing()
	{
		return this.rightSpacing;
	}

	public double GetTopSpacing()
	{
		return this.topSpacing;
	}

	public double GetBottomSpacing()
	{
		return this.bottomSpacing;
	}

	public double GetExtraSpace()
	{
		return this.extraSpace;
	}

	private readonly FontReader source;

	private readonly double innerWidth;

	private readonly double outerWidth;

	private readonly double leftSpacing;

	private readonly double rightSpacing;

	private readonly double topSpacing;

	private readonly double bottomSpacing;

	private readonly double extraSpace;
}
