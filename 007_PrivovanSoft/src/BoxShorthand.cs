/*
 * Holds four box side lengths and an importance flag, and writes them as a CSS-style shorthand.
 * Sides go in top, right, bottom, left order, and any side equal to Length2.Auto is left out.
 */
using System.Text;

internal sealed class BoxShorthand : ExpressionBase, INode
{
	private readonly Length2 bottom;
	private readonly Length2 left;
	private readonly Length2 right;
	private readonly Length2 top;
	private readonly bool important;

	public BoxShorthand(Length2 top, Length2 right, Length2 bottom, Length2 left, bool important)
	{
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		this.left = left;
		this.important = important;
	}

	public Length2 Bottom()
	{
		return bottom;
	}

	public Length2 Left()
	{
		return left;
	}

	public Length2 Top()
	{
		return top;
	}

	public Length2 Right()
	{
		return right;
	}

	public bool IsImportant()
	{
		return important;
	}

	public string ToCss()
	{
		StringBuilder builder = BuilderPool.RentBuilder();
		// The other sides are written only when top is not Auto. With top 1px, right Auto and
		// bottom 2px the output is "1px 2px". When top is Auto, only the importance suffix can
		// appear.
		if (!top.Equals(Length2.Auto))
		{
			builder.Append(top.ToText());
			if (!right.Equals(Length2.Auto))
			{
				builder.Append(' ');
				builder.Append(right.ToText());
			}
			if (!bottom.Equals(Length2.Auto))
			{
				builder.Append(' ');
				builder.Append(bottom.ToText());
			}
			if (!left.Equals(Length2.Auto))
			{
				builder.Append(' ');
				builder.Append(left.ToText());
			}
			if (important)
			{
				builder.Append(' ');
			}
		}
		if (important)
		{
			builder.Append(EasingNames.uB);
		}
		// ReturnBuilder supplies the resulting string; builder came from BuilderPool.RentBuilder
		// and is not touched after this call.
		return BuilderPool.ReturnBuilder(builder);
	}
}
