/*
 * Presents a chain of dictionary nodes as an editable list of TypedObjectBase items. The owner
 * keeps the head node and the list reaches it through three delegates. Each node links onward
 * through its Y2 entry, which is either another dictionary or an array whose dictionary entries
 * start sub-chains, walked depth-first. Count and enumeration walk the chain from the head on
 * every call. InsertItem and RemoveItem relink Y2 entries, with RemoveFromChain cutting items out
 * of arrays, and the Add methods build an item and append it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class AnnotationList : ListBase<TypedObjectBase>, IList, ICollection, IEnumerable, IList<TypedObjectBase>, ICollection<TypedObjectBase>, IEnumerable<TypedObjectBase>
{
	/// <summary>
	/// Only the owner holds the head: the list reads it through getFirst, replaces it through
	/// setFirst and clears it through removeFirst. A null from getFirst means the list is empty.
	/// </summary>
	private Func<HashDictionary> getFirst;

	private Action<HashDictionary> setFirst;

	private Action removeFirst;

	internal AnnotationList(Func<HashDictionary> getFirst, Action<HashDictionary> setFirst, Action removeFirst)
	{
		this.getFirst = getFirst;
		this.setFirst = setFirst;
		this.removeFirst = removeFirst;
	}

	internal override TreeNodeBase GetInternalHandle()
	{
		throw new NotSupportedException();
	}

	private protected override int GetCount()
	{
		return System.Linq.Enumerable.Count(GetItems());
	}

	private protected override bool IsReadOnly()
	{
		return false;
	}

	private IEnumerable<TypedObjectBase> EnumerateChain(HashDictionary current)
	{
		if (current == null)
		{
			yield break;
		}
		// dkm is checked after every yield, so changing the list while a caller is still
		// enumerating throws instead of walking relinked nodes.
		int version = dkm;
		while (true)
		{
			yield return TypedObjectBase.CreateFromNode(current);
			if (version != dkm)
			{
				throw ExceptionFactory.InvalidStateDefault();
			}
			// A dictionary under Y2 continues the chain. An array ends it, and each of its
			// dictionary entries starts its own sub-chain, so A→B→[C, D→E] yields A, B, C, D, E.
			VisitableNode next = DictionaryChain.GetResolvedValue(current, Symbol.Y2, true, new ValueKind[2]
			{
				ValueKind.Dictionary,
				ValueKind.Array
			});
			HashDictionary nextDictionary = next as HashDictionary;
			if (nextDictionary != null)
			{
				current = nextDictionary;
				continue;
			}
			NodeList2 list = next as NodeList2;
			if (list == null)
			{
				yield break;
			}
			int count = list.Count;
			for (int i = 0; i < count; i++)
			{
				if (version != dkm || count != list.Count)
				{
					throw ExceptionFactory.InvalidStateDefault();
				}
				foreach (TypedObjectBase item in EnumerateChain((HashDictionary)(object)ValueHelpers.C(list, i, new ValueKind[1] { ValueKind.Dictionary })))
				{
					yield return item;
				}
			}
			yield break;
		}
	}

	private protected override IEnumerable<TypedObjectBase> GetItems()
	{
		return EnumerateChain(getFirst());
	}

	private protected override void InsertItem(int index, TypedObjectBase item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351748019));
		}
		// An item is refused if its node's CanMerge() result is non-null or it already has a Y2
		// value other than the empty node, so no existing chain gets spliced in with it.
		if (((VisitableNode)ElementExtensions2.AsYhElement((DeferredBase)item)).CanMerge() != null || (object)ElementExtensions2.AsYhElement((DeferredBase)item)[Symbol.Y2] != (object)VisitableNode.GetEmpty())
		{
			throw ExceptionFactory.InvalidOperationFormatted(new object[] { EmbeddedStrings.GetString(-1351748032), EmbeddedStrings.GetString(-1351747984) });
		}
		if (getFirst() == null)
		{
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351747946));
			}
			setFirst(ElementExtensions2.AsYhElement((DeferredBase)item));
			return;
		}
		if (index == 0)
		{
			// The old head must be read before setFirst runs, because afterwards this[0] would
			// return the new item. The old head then hangs off the new item's Y2.
			TypedObjectBase first = this[0];
			setFirst(ElementExtensions2.AsYhElement((DeferredBase)item));
			ElementExtensions2.AsYhElement((DeferredBase)item)[Symbol.Y2] = ElementExtensions2.AsYhElement((DeferredBase)first).WithReadOnly(true);
			return;
		}
		// Inserting X at 1 into A→B sets A's Y2 to X, and X takes over A's old Y2, giving A→X→B.
		// When the old Y2's CanMerge() is the empty node, as at the end, X gets no Y2.
		TypedObjectBase previous = this[index - 1];
		VisitableNode oldNext = ElementExtensions2.AsYhElement((DeferredBase)previous)[Symbol.Y2];
		ElementExtensions2.AsYhElement((DeferredBase)previous)[Symbol.Y2] = ElementExtensions2.AsYhElement((DeferredBase)item).WithReadOnly(true);
		if ((object)oldNext.CanMerge() != (object)VisitableNode.GetEmpty())
		{
			ElementExtensions2.AsYhElement((DeferredBase)item)[Symbol.Y2] = oldNext;
		}
	}

	/// <summary>
	/// Used for items inside an array branch. It follows dictionary links down to the array,
	/// matches entries by reference and recurses into nested sub-chains. If target isn't found it
	/// returns false and changes nothing.
	/// </summary>
	private static bool RemoveFromChain(HashDictionary current, HashDictionary target)
	{
		VisitableNode next;
		HashDictionary nextDictionary;
		while (true)
		{
			next = DictionaryChain.GetResolvedValue(current, Symbol.Y2, true, new ValueKind[2]
			{
				ValueKind.Dictionary,
				ValueKind.Array
			});
			nextDictionary = next as HashDictionary;
			if (nextDictionary == null)
			{
				break;
			}
			current = nextDictionary;
		}
		if (next is NodeList2 list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				VisitableNode entry = list[i].CanMerge();
				if ((object)entry == (object)target)
				{
					next = target[Symbol.Y2];
					target.Remove(Symbol.Y2);
					// A matched entry with no tail is dropped, and the array is removed from its
					// owner once it holds no dictionaries. Otherwise the entry's slot takes the
					// target's tail.
					if ((object)next.CanMerge() == (object)VisitableNode.GetEmpty())
					{
						list.RemoveAt(i);
						if (!System.Linq.Enumerable.Any((IEnumerable<VisitableNode>)list, node => node.CanMerge() is HashDictionary))
						{
							current.Remove(Symbol.Y2);
						}
					}
					else
					{
						list[i] = next;
					}
					return true;
				}
				HashDictionary nested = entry as HashDictionary;
				if (nested != null && RemoveFromChain(nested, target))
				{
					return true;
				}
			}
		}
		return false;
	}

	private protected override void RemoveItem(int index)
	{
		TypedObjectBase item = this[index];
		VisitableNode next = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)item), Symbol.Y2, true, new ValueKind[2]
		{
			ValueKind.Dictionary,
			ValueKind.Array
		});
		// With head H → [A→A2, B], removing index 0 makes A the head and puts A2 in A's slot. A's
		// Y2 then becomes [A2, B], keeping the order A, A2, B. A head with no Y2 simply clears the
		// list.
		if (index == 0)
		{
			if (next == null)
			{
				removeFirst();
				return;
			}
			ElementExtensions2.AsYhElement((DeferredBase)item).Remove(Symbol.Y2);
			if (next is NodeList2 list)
			{
				VisitableNode firstDictionary = System.Linq.Enumerable.FirstOrDefault((IEnumerable<VisitableNode>)list, node => node.CanMerge() is HashDictionary);
				if (firstDictionary != null)
				{
					HashDictionary newFirst = (HashDictionary)(object)firstDictionary.CanMerge();
					VisitableNode ownNext = newFirst[Symbol.Y2];
					if ((object)ownNext.CanMerge() == (object)VisitableNode.GetEmpty())
					{
						list.Remove(firstDictionary);
					}
					else
					{
						list[System.Linq.Enumerable.ToList((IEnumerable<VisitableNode>)list).IndexOf(firstDictionary)] = ownNext;
					}
					setFirst(newFirst);
					if (System.Linq.Enumerable.Any((IEnumerable<VisitableNode>)list, node => node.CanMerge() is HashDictionary))
					{
						newFirst[Symbol.Y2] = list.WithReadOnly(true);
					}
					return;
				}
				removeFirst();
			}
			else
			{
				setFirst((HashDictionary)(object)next);
			}
			return;
		}
		TypedObjectBase previous = this[index - 1];
		// When previous links straight to item, item's tail moves up to previous, or previous
		// loses its Y2 if item has none. Otherwise item sits inside an array and is cut out by
		// searching from the head.
		if ((object)ElementExtensions2.AsYhElement((DeferredBase)previous)[Symbol.Y2].CanMerge() == (object)ElementExtensions2.AsYhElement((DeferredBase)item))
		{
			if (next == null)
			{
				ElementExtensions2.AsYhElement((DeferredBase)previous).Remove(Symbol.Y2);
				return;
			}
			ElementExtensions2.AsYhElement((DeferredBase)item).Remove(Symbol.Y2);
			ElementExtensions2.AsYhElement((DeferredBase)previous)[Symbol.Y2] = ((TreeNodeBase)(object)next).WithReadOnly(true);
		}
		else
		{
			RemoveFromChain(getFirst(), ElementExtensions2.AsYhElement((DeferredBase)item));
		}
	}

	/// <summary>
	/// Each Add method creates a default object, sets one property and appends it with
	/// Insert(Count, ...), then returns it for further setup. Count walks the whole chain and the
	/// insert walks it again.
	/// </summary>
	public ActionDictionary AddParagraph(ActionTarget target)
	{
		ActionDictionary action = ActionDictionary.CreateDefault();
		action.SetTarget(target);
		Insert(Count, action);
		return action;
	}

	public ActionDictionary AddParagraph(string name)
	{
		ActionDictionary action = ActionDictionary.CreateDefault();
		action.SetTargetName(name);
		Insert(Count, action);
		return action;
	}

	public ActionDictionary AddParagraph(RotatedElement page, ActionOptions options, double?[] values)
	{
		ActionDictionary action = ActionDictionary.CreateDefault();
		action.CreateTarget(page, options, values);
		Insert(Count, action);
		return action;
	}

	public ContentItem2 AddCheckBox(string text)
	{
		ContentItem2 item = ContentItem2.CreateNew();
		item.SetText(text);
		Insert(Count, item);
		return item;
	}

	public NameValue AddComboBox(string text)
	{
		NameValue item = NameValue.CreateNew();
		item.SetText(text);
		Insert(Count, item);
		return item;
	}

	public GuideShape AddListBox(string label)
	{
		GuideShape item = GuideShape.CreateDefault();
		item.SetLabel(label);
		Insert(Count, item);
		return item;
	}

	public ProfileContext AddLineBreak()
	{
		ProfileContext item = ProfileContext.CreateDefault();
		Insert(Count, item);
		return item;
	}

	public TextNote AddButton(string text)
	{
		TextNote item = TextNote.CreateDefault();
		item.SetText(text);
		Insert(Count, item);
		return item;
	}
}
