/*
 * Presents a choice field's options and its selection over a backing dictionary chain. The
 * selection is read from the Mx index array when one resolves, and otherwise by matching the
 * stored alternate value against the first part of each item in _items. WriteAlternateValue keeps
 * the fU names and the Mx indices in step, while WriteValue sets only HB. Both drop names that are
 * not among the items, and both clear the entry from the parent chain when nothing valid is left.
 * CopyFrom carries JL, rw and Mx over from a source.
 */
using System;
using System.Linq;

internal abstract class ChoiceProperty : ResultBinder
{
	private readonly NameValueList _items;

	private protected ChoiceProperty(HashDictionary dictionary)
		: base(dictionary)
	{
		_items = new NameValueList(this);
	}

	public bool GetNodeSet()
	{
		// Reads the same flag bit that SetFlagTwo writes.
		return base.HasFlags(67108864);
	}

	public void SetFlagTwo(bool value)
	{
		SetFlags(value, 67108864);
	}

	public NameValueList GetItems()
	{
		return _items;
	}

	public int GetSelectedIndex()
	{
		// When an Mx array resolves, it alone decides: a stored index outside 0..Count-1 gives -1,
		// with no fallback to the alternate value.
		if (DictionaryChain.GetResolvedValue(frd, Symbol.Mx, true, new ValueKind[] { ValueKind.Array }) is NodeList2 indices)
		{
			// -1 is passed as the fallback, so a missing first element is turned away by the range
			// check below.
			int num = ValueHelpers.Z<IntegerValue>(indices, 0, IntegerValue.Create(-1)).GetEmpty();
			if (num >= 0 && num < GetItems().Count)
			{
				return num;
			}
		}
		else
		{
			object obj = ReadAlternateValue();
			string[] array = obj as string[];
			// A single string is used as is; for an array only the first name counts, and an empty
			// array leaves s null.
			string s = ((obj as string) ?? ((array != null && array.Length != 0) ? array[0] : null));
			if (s != null)
			{
				// Example: with items named A, B and C and a stored value of "B", the result is 1;
				// a name not among the items gives -1.
				return ElementExtensions2.FirstIndexWhere(GetItems(), (FirstSecondPair item) => string.Equals(item.GetFirst(), s));
			}
		}
		return -1;
	}

	/// <summary>
	/// Selects by position: -1 clears the selection, and any other index must lie within the item
	/// list or an ArgumentOutOfRangeException is thrown.
	/// </summary>
	public void HasFlags(int index)
	{
		if (index == -1)
		{
			WriteAlternateValue(null);
		}
		else if (index >= 0 && index < GetItems().Count)
		{
			WriteAlternateValue(GetItems()[index].GetFirst());
		}
		else
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351750942));
		}
	}

	public FirstSecondPair? GetSelectedItem()
	{
		if (GetSelectedIndex() != -1)
		{
			// GetSelectedIndex is evaluated twice here, and each call reads the dictionary again.
			return GetItems()[GetSelectedIndex()];
		}
		return null;
	}

	/// <summary>
	/// No membership check happens here; WriteAlternateValue treats a name missing from the items
	/// like null and clears the selection.
	/// </summary>
	public void SetSelectedItem(FirstSecondPair? item)
	{
		if (!item.HasValue)
		{
			WriteAlternateValue(null);
		}
		else
		{
			WriteAlternateValue(item.Value.GetFirst());
		}
	}

	private protected override object EnsureDefaults()
	{
		object obj = base.EnsureDefaults();
		// Array values become string arrays, and elements that are not StringValue after CanMerge
		// become null entries; any other type gives null.
		if (obj is NodeList2 list)
		{
			return list.Select((VisitableNode item) => (item.CanMerge() as StringValue)?.ToString()).ToArray();
		}
		if (obj is StringValue text)
		{
			return text.ToString();
		}
		return null;
	}

	private protected override void WriteValue(object value)
	{
		if (value is string text)
		{
			// A single name is stored only if it matches an item; otherwise control falls through
			// to the removal at the end.
			if (ElementExtensions2.FirstIndexWhere(GetItems(), (FirstSecondPair item) => string.Equals(item.GetFirst(), text)) != -1)
			{
				(GetFirstEntry() ?? frd)[Symbol.HB] = StringValue.Z(text);
				return;
			}
		}
		else if (value is string[] values)
		{
			// Example: items A, B, C and values {C, X, A} keep (C,2) and (A,0), drop X, then sort
			// by item order to A, C.
			Pair<string, int>[] array = (from pair in values.Select((string name) => new Pair<string, int>(name, ElementExtensions2.FirstIndexWhere(GetItems(), (FirstSecondPair item) => string.Equals(item.GetFirst(), name))))
			where pair.Second() > -1
			orderby pair.Second()
			select pair).ToArray();
			// One surviving name is stored as a plain string, several as a list.
			if (array.Length != 0)
			{
				(GetFirstEntry() ?? frd)[Symbol.HB] = ((array.Length == 1) ? StringValue.Z(array[0].First()) : NodeList2.FromItems(array.Select((Pair<string, int> pair) => StringValue.Z(pair.First()))));
				return;
			}
		}
		// Clears HB from the first dictionary in frd's parent chain that holds it, so an inherited
		// value is removed where it lives.
		DictionaryChain.WalkParents(frd, true).FirstOrDefault((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.HB))?.Remove(Symbol.HB);
	}

	private protected override object ReadAlternateValue()
	{
		object obj = base.ReadAlternateValue();
		if (obj is NodeList2 list)
		{
			return list.Select((VisitableNode item) => (item.CanMerge() as StringValue)?.ToString()).ToArray();
		}
		if (obj is StringValue text)
		{
			return text.ToString();
		}
		return null;
	}

	private protected override void WriteAlternateValue(object value)
	{
		// target records where the selection was written or removed; it stays null only when no
		// dictionary in the chain held fU or Mx, and then nothing is released.
		HashDictionary target = null;
		if (value is string text)
		{
			int num = ElementExtensions2.FirstIndexWhere(GetItems(), (FirstSecondPair item) => string.Equals(item.GetFirst(), text));
			if (num != -1)
			{
				target = GetFirstEntry() ?? frd;
				target[Symbol.fU] = StringValue.Z(text);
				// Mx holds the matching item index so GetSelectedIndex can read it directly; for
				// example, "B" among A, B, C stores [1].
				target[Symbol.Mx] = NodeList2.FromArray(new IntegerValue[1] { IntegerValue.Create(num) });
			}
		}
		else if (value is string[] values)
		{
			Pair2<string, int>[] array = (from pair in values.Select((string name) => new Pair2<string, int>(name, ElementExtensions2.FirstIndexWhere(GetItems(), (FirstSecondPair item) => string.Equals(item.GetFirst(), name))))
			where pair.GetSecond() > -1
			orderby pair.GetSecond()
			select pair).ToArray();
			if (array.Length != 0)
			{
				target = GetFirstEntry() ?? frd;
				target[Symbol.fU] = ((array.Length == 1) ? StringValue.Z(array[0].GetFirst()) : NodeList2.FromItems(array.Select((Pair2<string, int> pair) => StringValue.Z(pair.GetFirst()))));
				target[Symbol.Mx] = NodeList2.FromItems(array.Select((Pair2<string, int> pair) => IntegerValue.Create(pair.GetSecond())));
			}
		}
		if (target == null)
		{
			// Invalid or null input clears both fU and Mx from the first dictionary in the parent
			// chain that carries either of them.
			target = DictionaryChain.WalkParents(frd, true).FirstOrDefault((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.fU) || dictionary.ContainsKey(Symbol.Mx));
			if (target == null)
			{
				return;
			}
			target.Remove(Symbol.fU);
			target.Remove(Symbol.Mx);
		}
		// When the change landed on frd itself, the object from base.GetNodeSet is released;
		// otherwise the root of each child of target is released.
		if (target == frd)
		{
			((AnnotationBase)base.GetNodeSet()).Release();
			return;
		}
		foreach (KeyNode node in ElementCollection3.EnumerateChildren(target))
		{
			node.GetRoot().Release();
		}
	}

	private protected override void CopyFrom(ClonedObject source)
	{
		base.CopyFrom(source);
		// The arrays copied below are keyed to this document through AssignKeyToNode and made
		// writable.
		Document4 document = ((ClonableNode)ElementExtensions2.AsYhElement(this)).ValidateWritable();
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.JL, true, new ValueKind[] { ValueKind.Array }) is NodeList2 options)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.JL] = NodeKeyExtensions.AssignKeyToNode(options, document).WithReadOnly(false);
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.rw, true, new ValueKind[] { ValueKind.Number }) is IntegerValue number)
		{
			// The integer is assigned directly, unlike the arrays.
			ElementExtensions2.AsYhElement(this)[Symbol.rw] = number;
		}
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Mx, true, new ValueKind[] { ValueKind.Array }) is NodeList2 indices)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Mx] = NodeKeyExtensions.AssignKeyToNode(indices, document).WithReadOnly(false);
		}
	}
}
