/// <summary>
/// Four optional sides, where null means unset. The plain getters read an unset side as 0, while
/// the Value getters expose the null. Equality compares the nullable values, so an unset side is
/// not equal to 0. FillMissing copies unset sides from another Thickness.
/// </summary>
internal struct Thickness : System.IEquatable<Thickness>
{
	/// <summary>
	/// Empty and Zero both read as 0 on every side, yet they compare unequal.
	/// </summary>
	public static readonly Thickness Empty = new Thickness(null);

	public static readonly Thickness Zero = new Thickness(0.0);

	private double? left;

	private double? top;

	private double? right;

	private double? bottom;

	/// <summary>
	/// A null value leaves every side unset, just like Empty.
	/// </summary>
	public Thickness(double? value)
	{
		bottom = value;
		right = value;
		top = value;
		left = value;
	}

	public Thickness(double value, PointUnit unit)
		: this(UnitConverter.ToPoints(value, unit))
	{
	}

	/// <summary>
	/// The first value is applied to left and right, and the second to top and bottom, because the
	/// four-value constructor takes left, right, top, bottom.
	/// </summary>
	public Thickness(double first, double second, PointUnit unit)
		: this(UnitConverter.ToPoints(first, unit), UnitConverter.ToPoints(first, unit), UnitConverter.ToPoints(second, unit), UnitConverter.ToPoints(second, unit))
	{
	}

	/// <summary>
	/// The parameters run left, right, top, bottom, which is not clockwise order.
	/// </summary>
	public Thickness(double? left, double? right, double? top, double? bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	/// <summary>
	/// Each side is converted to points on its own.
	/// </summary>
	public Thickness(double left, double right, double top, double bottom, PointUnit unit)
	{
		this.left = UnitConverter.ToPoints(left, unit);
		this.top = UnitConverter.ToPoints(top, unit);
		this.right = UnitConverter.ToPoints(right, unit);
		this.bottom = UnitConverter.ToPoints(bottom, unit);
	}

	public double Left()
	{
		return left ?? 0.0;
	}

	internal double? LeftValue()
	{
		return left;
	}

	public double Top()
	{
		return top ?? 0.0;
	}

	internal double? TopValue()
	{
		return top;
	}

	public double Right()
	{
		return right ?? 0.0;
	}

	internal double? RightValue()
	{
		return right;
	}

	public double Bottom()
	{
		return bottom ?? 0.0;
	}

	internal double? BottomValue()
	{
		return bottom;
	}

	public static bool operator ==(Thickness first, Thickness second)
	{
		// Two nulls are equal, but null and 0 are not.
		if (first.BottomValue() == second.BottomValue() && first.LeftValue() == second.LeftValue() && first.TopValue() == second.TopValue() && first.RightValue() == second.RightValue())
		{
			return true;
		}
		return false;
	}

	public static bool operator !=(Thickness first, Thickness second)
	{
		return !(first == second);
	}

	public override bool Equals(object obj)
	{
		if (obj is Thickness other)
		{
			return Equals(other);
		}
		return false;
	}

	public bool Equals(Thickness other)
	{
		return this == other;
	}

	public override int GetHashCode()
	{
		// Equal values give equal hashes, since each side's hash comes from its nullable value.
		return HashCombiner.Combine(new int[4]
		{
			bottom.GetHashCode(),
			left.GetHashCode(),
			top.GetHashCode(),
			right.GetHashCode()
		});
	}

	internal bool IsIncomplete()
	{
		// True when any side is unset.
		if (left.HasValue && right.HasValue && top.HasValue)
		{
			return !bottom.HasValue;
		}
		return true;
	}

	internal void FillMissing(Thickness other)
	{
		// Only unset sides are filled, and a side that is unset in other stays unset. Because this
		// is a struct method, it changes only the variable it is called on.
		if (!left.HasValue)
		{
			left = other.left;
		}
		if (!right.HasValue)
		{
			right = other.right;
		}
		if (!top.HasValue)
		{
			top = other.top;
		}
		if (!bottom.HasValue)
		{
			bottom = other.bottom;
		}
	}
}
