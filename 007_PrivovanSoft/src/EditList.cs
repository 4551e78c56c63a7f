/*
 * Holds an ordered list of rule entries and enforces rule-list constraints on edits. Insert
 * rejects null and Charset entries, out-of-range positions, and Namespace entries once any
 * deletable entry is present. RemoveAt refuses to remove a Namespace entry in that same situation.
 * Add and Remove skip null silently, while AddRange adds whatever it is given without checks.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class EditList : ICssRuleList, IEnumerable<ElementState>, IEnumerable
{
	private readonly List<ElementState> items;

	public ElementState this[int index] => items[index];

	public int Count() => items.Count;

	internal EditList()
	{
		items = new List<ElementState>();
	}

	public bool HasDeletable()
	{
		return System.Linq.Enumerable.Any(items, IsDeletable);
	}

	public void Clear()
	{
		items.Clear();
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= Count())
		{
			throw new DomException(ErrorCode2.IndexSize);
		}
		ElementState rule = this[index];
		if (rule.Kind == ElementKind4.Namespace && HasDeletable())
		{
			throw new DomException(ErrorCode2.InvalidState);
		}
		Remove(rule);
	}

	public void Remove(ElementState rule)
	{
		if (rule != null)
		{
			items.Remove(rule);
		}
	}

	public void Insert(int index, ElementState rule)
	{
		if (rule == null)
		{
			throw new DomException(ErrorCode2.Syntax);
		}
		if (rule.Kind == ElementKind4.Charset)
		{
			throw new DomException(ErrorCode2.Syntax);
		}
		// index may equal Count, which appends at the end.
		if (index > Count() || index < 0)
		{
			throw new DomException(ErrorCode2.IndexSize);
		}
		if (rule.Kind == ElementKind4.Namespace && HasDeletable())
		{
			throw new DomException(ErrorCode2.InvalidState);
		}
		if (index == Count())
		{
			items.Add(rule);
		}
		else
		{
			items.Insert(index, rule);
		}
	}

	public void Add(ElementState rule)
	{
		if (rule != null)
		{
			items.Add(rule);
		}
	}

	public void AddRange(IEnumerable<ElementState> rules)
	{
		items.AddRange(rules);
	}

	public IEnumerator<ElementState> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Deletable means any kind other than Import, Charset or Namespace.
	/// </summary>
	private static bool IsDeletable(ElementState rule)
	{
		ElementKind4 kind = rule.Kind;
		return kind != ElementKind4.Import && kind != ElementKind4.Charset && kind != ElementKind4.Namespace;
	}
}
