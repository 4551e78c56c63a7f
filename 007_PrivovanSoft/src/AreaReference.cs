/*
 * Holds either a pair of nodes or one of two shared sentinels, Any and Empty, and turns it into
 * text. ToText gives a fixed name for each sentinel, only the first node's text when the second
 * node equals Length2.Auto, and otherwise both texts joined by an embedded separator. Equality
 * compares the kind and the node references, not node values.
 */
using System;

internal sealed class AreaReference : IEquatable<AreaReference>, IColorKey, INode
{
	private enum Kind
	{
		Explicit,
		Any,
		Empty
	}

	public static readonly AreaReference Any = new AreaReference(Kind.Any);

	public static readonly AreaReference Empty = new AreaReference(Kind.Empty);

	private readonly INode first;

	private readonly INode second;

	private readonly Kind kind;

	/// <summary>
	/// Used only for the two sentinels; both nodes are set to Length2.Zero, so First and Second
	/// return a node for them too.
	/// </summary>
	private AreaReference(Kind kind)
	{
		first = Length2.Zero;
		second = Length2.Zero;
		this.kind = kind;
	}

	public AreaReference(INode first, INode second)
	{
		this.first = first;
		this.second = second;
		kind = Kind.Explicit;
	}

	public INode First()
	{
		return first;
	}

	public INode Second()
	{
		return second;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ToText()
	{
		// The sentinels are matched through Equals, which checks the kind, so an explicit
		// reference to two Zero nodes still falls through to the node texts.
		if (Equals(Any))
		{
			return EasingNames.fg;
		}
		if (Equals(Empty))
		{
			return EasingNames.Lg;
		}
		if (second.Equals(Length2.Auto))
		{
			return first.ToText();
		}
		return first.ToText() + EmbeddedStrings.GetString(-1352011435) + second.ToText();
	}

	/// <summary>
	/// Nodes are compared by reference: two explicit references built from distinct but equal node
	/// objects are unequal.
	/// </summary>
	public bool Equals(AreaReference other)
	{
		if (kind == other.kind && (object)second == other.second)
		{
			return (object)first == other.first;
		}
		return false;
	}
}
