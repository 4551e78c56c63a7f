/// <summary>
/// Holds seven child nodes and renders them as one text in constructor order, skipping null parts
/// except suffix, whose text is always appended last. The getters return the stored nodes
/// unchanged. ToText builds its string in a StringBuilder rented from BuilderPool and gets the
/// finished string back from ReturnBuilder.
/// </summary>
internal sealed class CompositeValue : ExpressionBase, INode
{
	private readonly INode suffix;

	private readonly INode prefix;

	private readonly INode modifier;

	private readonly INode element;

	private readonly INode first;

	private readonly INode second;

	private readonly INode third;

	public CompositeValue(INode first, INode second, INode third, INode element, INode modifier, INode prefix, INode suffix)
	{
		this.first = first;
		this.second = second;
		this.third = third;
		this.element = element;
		this.modifier = modifier;
		this.prefix = prefix;
		this.suffix = suffix;
	}

	public INode Suffix()
	{
		return suffix;
	}

	public INode Prefix()
	{
		return prefix;
	}

	public INode Modifier()
	{
		return modifier;
	}

	public INode Element()
	{
		return element;
	}

	public INode First()
	{
		return first;
	}

	public INode Second()
	{
		return second;
	}

	public INode Third()
	{
		return third;
	}

	/// <summary>
	/// A space is added before a part only when text already precedes it, so missing parts never
	/// leave a leading or double space. Prefix is joined by an embedded string rather than a space,
	/// with no length check. Example: with only first "a", third "b" and suffix "c" set, the result
	/// is "a b c".
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public string ToText()
	{
		System.Text.StringBuilder stringBuilder = BuilderPool.RentBuilder();
		if (first != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(first.ToText());
		}
		if (second != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(second.ToText());
		}
		if (third != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(third.ToText());
		}
		if (element != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(element.ToText());
		}
		if (modifier != null)
		{
			if (stringBuilder.Length > 0)
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append(modifier.ToText());
		}
		if (prefix != null)
		{
			stringBuilder.Append(EmbeddedStrings.GetString(-1352013764));
			stringBuilder.Append(prefix.ToText());
		}
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append(suffix.ToText());
		return BuilderPool.ReturnBuilder(stringBuilder);
	}
}
