/*
 * An immutable pair of a Symbol key and a VisitableNode value. The key is required, and a string
 * key is turned into a Symbol through Symbol.FromText. A null value is replaced by
 * VisitableNode.GetEmpty().
 */
using System;
using System.Diagnostics.CodeAnalysis;

internal struct NamedValue3
{
	private readonly Symbol key;

	private readonly VisitableNode value;

	public NamedValue3(Symbol key, VisitableNode value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762939));
		}
		this.key = key;
		// Because of this replacement, Value() returns GetEmpty()'s node rather than null when the
		// pair was built with a null value.
		this.value = value ?? VisitableNode.GetEmpty();
	}

	public NamedValue3(string key, VisitableNode value)
	{
		if (key == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351762888));
		}
		this.key = Symbol.FromText(key);
		this.value = value ?? VisitableNode.GetEmpty();
	}

	public readonly Symbol Key()
	{
		return key;
	}

	public readonly VisitableNode Value()
	{
		return value;
	}

	public override string ToString()
	{
		return string.Format(EmbeddedStrings.GetString(-1351762897), Key().ToString(), Value());
	}
}
