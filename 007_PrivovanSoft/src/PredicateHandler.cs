/*
 * Adapts a predicate into an IRule. Intersects asks only the predicate about the first element and
 * ignores the second, specificity is always UnitZ, and the name drives both Text and WriteTo.
 */
using System;

internal sealed class PredicateHandler : IRule
{
	private readonly Predicate<IMeasurable> predicate;

	private readonly string name;

	public PredicateHandler(Predicate<IMeasurable> predicate, string name)
	{
		this.predicate = predicate;
		this.name = name;
	}

	public PackedVector4 Specificity
	{
		get
		{
			return PackedVector4.UnitZ;
		}
	}

	public string Text
	{
		get
		{
			return string.Concat(StringConstants.L, name);
		}
	}

	public void WriteTo(ElementWriter writer)
	{
		writer.Flush(name);
	}

	public bool Intersects(IMeasurable element, IMeasurable other)
	{
		return predicate(element);
	}
}
