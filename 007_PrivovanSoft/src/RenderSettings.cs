/*
 * Holds mutable render settings on top of ElementFactory3. These are two Margins values, a lock
 * flag, a matrix, an axis spec, a clip mode, an alignment, a point array, two more flags and a
 * non-negative count. Each value has a getter and a setter. Create produces a copy of all of them.
 */
using System;

internal sealed class RenderSettings : ElementFactory3
{
	private Margins minimum;
	private Margins maximum;
	private bool isLocked;
	private Matrix host;
	private AxisSpec axis;
	private ClipMode handler;
	private Alignment5 kind;
	private Point2D[] items;
	private bool isEnabled;
	private bool isDirty;
	private int count;

	public RenderSettings(Matrix mode, AxisSpec doc, SizeD iState)
		: base(iState)
	{
		this.host = mode;
		this.axis = doc;
		// Minimum and Handler keep their type defaults. The other fields start enabled, at Start
		// alignment, with no points, not dirty and with a zero count.
		this.maximum = new Margins(9.0, 0.0, UnitKind.Point);
		this.isEnabled = true;
		this.kind = Alignment5.Start;
		this.items = new Point2D[0];
		this.isDirty = false;
		this.count = 0;
	}

	public new Margins Cache()
	{
		return this.minimum;
	}

	public void Minimum(Margins value)
	{
		this.minimum = value;
	}

	public Margins Maximum()
	{
		return this.maximum;
	}

	public void Maximum(Margins value)
	{
		this.maximum = value;
	}

	public bool IsLocked()
	{
		return this.isLocked;
	}

	public void IsLocked(bool value)
	{
		this.isLocked = value;
	}

	public Matrix Host()
	{
		return this.host;
	}

	public void Host(Matrix value)
	{
		this.host = value;
	}

	public AxisSpec Source3()
	{
		return this.axis;
	}

	public void Source(AxisSpec value)
	{
		this.axis = value;
	}

	public ClipMode Handler()
	{
		return this.handler;
	}

	public void Handler(ClipMode value)
	{
		this.handler = value;
	}

	public Alignment5 Kind()
	{
		return this.kind;
	}

	public void Kind(Alignment5 value)
	{
		this.kind = value;
	}

	public Point2D[] Items()
	{
		return this.items;
	}

	public void Items(Point2D[] value)
	{
		if (value == null)
		{
			// A null array is stored as an empty one, so Items() never returns null.
			this.items = new Point2D[0];
			return;
		}
		else
		{
			this.items = value;
		}
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void IsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public bool IsDirty()
	{
		return this.isDirty;
	}

	public void IsDirty(bool value)
	{
		this.isDirty = value;
	}

	public int Count()
	{
		return this.count;
	}

	public void Count(int value)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351942402));
		}
		this.count = value;
	}

	internal override ElementFactory3 Create()
	{
		// The copy shares host and axis but gets a cloned point array, so replacing elements in
		// one array leaves the other unchanged.
		return new RenderSettings(this.host, this.axis, source)
		{
			minimum = this.minimum,
			maximum = this.maximum,
			isLocked = this.isLocked,
			handler = this.handler,
			kind = this.kind,
			items = (Point2D[])this.items.Clone(),
			isEnabled = this.isEnabled,
			isDirty = this.isDirty,
			count = this.count
		};
	}
}
