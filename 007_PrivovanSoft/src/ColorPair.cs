/*
 * Holds an immutable pair of nodes with value equality and turns it into text. Nine static pairs
 * cover every combination of the Length2 values Zero, Percent50 and Percent100, and Describe maps
 * each one to a fixed name, while any other pair is rendered from the nodes' own text. Equality,
 * the == and != operators and hashing all compare both nodes in order, so a pair can serve as a
 * key.
 */
using System;
using System.Runtime.CompilerServices;

internal struct ColorPair : IEquatable<ColorPair>, IColorKey, INode
{
	private readonly INode first;

	private readonly INode second;

	public static readonly ColorPair Plain = new ColorPair((INode)(object)Length2.Percent50, (INode)(object)Length2.Percent50);

	public static readonly ColorPair Alternate = new ColorPair((INode)(object)Length2.Zero, (INode)(object)Length2.Zero);

	public static readonly ColorPair Start = new ColorPair((INode)(object)Length2.Percent100, (INode)(object)Length2.Zero);

	public static readonly ColorPair Solid = new ColorPair((INode)(object)Length2.Percent100, (INode)(object)Length2.Percent100);

	public static readonly ColorPair Inverse = new ColorPair((INode)(object)Length2.Zero, (INode)(object)Length2.Percent100);

	public static readonly ColorPair Mixed = new ColorPair((INode)(object)Length2.Zero, (INode)(object)Length2.Percent50);

	public static readonly ColorPair Leading = new ColorPair((INode)(object)Length2.Percent100, (INode)(object)Length2.Percent50);

	public static readonly ColorPair Trailing = new ColorPair((INode)(object)Length2.Percent50, (INode)(object)Length2.Percent100);

	public static readonly ColorPair Ending = new ColorPair((INode)(object)Length2.Percent50, (INode)(object)Length2.Zero);

	[SpecialName]
	public string Describe()
	{
		if (Equals(Plain))
		{
			return EasingNames.Xh;
		}
		if (Equals(Trailing))
		{
			return EasingNames.zh;
		}
		if (Equals(Ending))
		{
			return EasingNames.ah;
		}
		if (Equals(Mixed))
		{
			return EasingNames.L;
		}
		if (Equals(Leading))
		{
			return EasingNames.S;
		}
		if (Equals(Alternate))
		{
			return EasingNames.FB;
		}
		if (Equals(Start))
		{
			return EasingNames.VB;
		}
		if (Equals(Solid))
		{
			return EasingNames.LB;
		}
		if (Equals(Inverse))
		{
			return EasingNames.fB;
		}
		// A second value of Percent50 is left implicit, so only the first node's text is returned.
		// Otherwise both texts are joined by an embedded separator.
		if (second.Equals((object)Length2.Percent50))
		{
			return ((Length2)first).ToText();
		}
		return ((Length2)first).ToText() + EmbeddedStrings.GetString(-1352011435) + ((Length2)second).ToText();
	}

	public ColorPair(INode first, INode second)
	{
		this.first = first;
		this.second = second;
	}

	public INode First()
	{
		return first;
	}

	public INode Second()
	{
		return second;
	}

	public static bool operator ==(ColorPair left, ColorPair right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(ColorPair left, ColorPair right)
	{
		return !left.Equals(right);
	}

	public bool Equals(ColorPair other)
	{
		if (first.Equals((object)other.first))
		{
			return second.Equals((object)other.second);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		ColorPair? pair = obj as ColorPair?;
		ColorPair valueOrDefault = pair.GetValueOrDefault();
		if (pair.HasValue)
		{
			return Equals(valueOrDefault);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// 629 is 17 × 37. With node hashes 1 and 2 the result is 630 × 37 + 2 = 23312.
		return (629 + first.GetHashCode()) * 37 + second.GetHashCode();
	}
}
