/*
 * Holds up to five optional nodes and rebuilds their text in a fixed order: first, second,
 * combinator, third, fourth. Null parts are skipped. Text fills a builder rented from BuilderPool
 * and returns whatever ReturnBuilder produces for it.
 */
using System.Linq;
using System.Text;

internal sealed class SelectorChain : ExpressionBase, INode
{
    private readonly INode first;
    private readonly INode second;
    private readonly INode combinator;
    private readonly INode third;
    private readonly INode fourth;

    public SelectorChain(INode first, INode second, INode combinator, INode third, INode fourth)
	{
		this.first = first;
		this.second = second;
		this.combinator = combinator;
		this.third = third;
		this.fourth = fourth;
	}

	public string Text()
	{
		var sb = BuilderPool.RentBuilder();

		// first, second and fourth get a leading space only when something is already written, so
		// a missing first part leaves no leading space.
		if (first != null)
		{
			if (sb.Length > 0)
			{
				sb.Append(' ');
			}
			sb.Append(first.Text());
		}

		if (second != null)
		{
			if (sb.Length > 0)
			{
				sb.Append(' ');
			}
			sb.Append(second.Text());
		}

		// The combinator always gets the embedded separator in front, even when nothing came
		// before it.
		if (combinator != null)
		{
			sb.Append(EmbeddedStrings.GetString(-1352013764));
			sb.Append(combinator.Text());
		}

		if (third != null)
		{
            // Without a combinator, two separators come before third. With one, the order is
            // separator, combinator, separator, third.
            if(combinator == null)
				sb.Append(EmbeddedStrings.GetString(-1352013764));

			sb.Append(EmbeddedStrings.GetString(-1352013764));
			sb.Append(third.Text());
		}

		if (fourth != null)
		{
			if (sb.Length > 0)
			{
				sb.Append(' ');
			}
			sb.Append(fourth.Text());
		}

		return BuilderPool.ReturnBuilder(sb);
	}

	public INode GetFirstPart()
	{
		return first;
	}

	public INode GetSecondPart()
	{
		return second;
	}

	public INode GetCombinator()
	{
		return combinator;
	}

    public INode GetThirdPart()
    {
        return third;
    }

    public INode GetFourthPart()
    {
        return fourth;
    }
}
