/*
 * Exposes a list of strings stored in a dictionary, with the items in the OT array and a mode
 * symbol under n. When n is mA the list is collapsed and has no array. Xx and zB both keep the
 * array, and zB also marks the list as expanded. Items can be inserted only in the Xx or zB mode.
 * The Alignment accessors map the numeric fL entry to SignatureFlags.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// List of text values stored in a dictionary, either as a single state or as an array.
/// </summary>
internal sealed class TextItemList : ListBase<string>, IList, IList<string>
{
    private readonly HashDictionary _element;

    /// <summary>
    /// Registers this wrapper with the element through Owner. Wrap creates instances through
    /// GetOrCreate on the same element.
    /// </summary>
    private TextItemList(HashDictionary element)
    {
        _element = element;
        ((TreeNodeBase)_element).Owner(this);
    }

    internal override TreeNodeBase Host
    {
        get
        {
            return _element;
        }
    }

    /// <summary>
    /// Counts every entry of the OT array, including non-string entries that GetItems skips. An
    /// array holding "a", 5, "b" therefore counts 3 but enumerates only two items.
    /// </summary>
    private protected override int GetCount()
    {
        NodeList2 items = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.OT, true, new[] { ValueKind.Array }) as NodeList2;

        if (items == null)
        {
            return 0;
        }

        return items.Count;
    }

    public bool IsCollapsed()
    {
        return Symbol.mA.Equals(DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.n, Symbol.Empty));
    }

    /// <summary>
    /// Turning collapse on discards all stored items and sets n to mA. Turning it off makes sure an
    /// array exists and sets n to Xx unless it is already Xx or zB, so an expanded list stays
    /// expanded.
    /// </summary>
    public void IsCollapsed(bool value)
    {
        // Switch ON.
        if (value)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.OT);
            ElementExtensions2.AsYhElement(this)[Symbol.n] = Symbol.mA;
            return;
        }

        // Switch OFF: the values must be kept as a list.
        if (!ElementExtensions2.AsYhElement(this).ContainsKey(Symbol.OT))
        {
            ElementExtensions2.AsYhElement(this)[Symbol.OT] = NodeList2.GetEmpty();
        }

        Symbol state = DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.n, Symbol.Empty);

        if (!Symbol.Xx.Equals(state) && !Symbol.zB.Equals(state))
        {
            ElementExtensions2.AsYhElement(this)[Symbol.n] = Symbol.Xx;
        }
    }

    public bool IsExpanded()
    {
        return Symbol.zB.Equals(DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.n, Symbol.Empty));
    }

    /// <summary>
    /// Both values leave the list in array mode. False sets Xx even when the list was collapsed, so
    /// IsExpanded(false) also un-collapses it.
    /// </summary>
    public void IsExpanded(bool value)
    {
        if (!ElementExtensions2.AsYhElement(this).ContainsKey(Symbol.OT))
        {
            ElementExtensions2.AsYhElement(this)[Symbol.OT] = NodeList2.GetEmpty();
        }

        ElementExtensions2.AsYhElement(this)[Symbol.n] = value ? Symbol.zB : Symbol.Xx;
    }

    /// <summary>
    /// Only fL values 1, 2 and 3 are recognised, mapping to None, BottomLeft and MiddleCenter. A
    /// missing entry or any other number reads as null.
    /// </summary>
    public SignatureFlags? Alignment()
    {
        IntegerValue number = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.fL, true, new[] { ValueKind.Number }) as IntegerValue;

        if (number != null)
        {
            switch (number.GetEmpty())
            {
                case 1:
                    return SignatureFlags.None;
                case 2:
                    return SignatureFlags.BottomLeft;
                case 3:
                    return SignatureFlags.MiddleCenter;
            }
        }

        return null;
    }

    /// <summary>
    /// Null removes fL. Any enum value outside the three supported ones throws before anything is
    /// written, so the stored entry is left untouched.
    /// </summary>
    public void Alignment(SignatureFlags? value)
    {
        if (!value.HasValue)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.fL);
            return;
        }

        if (value.Value != SignatureFlags.None
            && value.Value != SignatureFlags.BottomLeft
            && value.Value != SignatureFlags.MiddleCenter)
        {
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351757128));
        }

        switch (value.Value)
        {
            case SignatureFlags.None:
                ElementExtensions2.AsYhElement(this)[Symbol.fL] = IntegerValue.Create(1);
                return;
            case SignatureFlags.BottomLeft:
                ElementExtensions2.AsYhElement(this)[Symbol.fL] = IntegerValue.Create(2);
                return;
            case SignatureFlags.MiddleCenter:
                ElementExtensions2.AsYhElement(this)[Symbol.fL] = IntegerValue.Create(3);
                return;
        }
    }

    private protected override IEnumerable<string> GetItems()
    {
        NodeList2 items = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.OT, true, new[] { ValueKind.Array }) as NodeList2;

        if (items == null)
        {
            yield break;
        }

        // Both the modification counter and the array length are captured, so a change to either
        // during enumeration throws on the next step.
        int thisModificationCounter = dkm;
        int count = items.Count;

        // Traverse through the collection.
        for (int i = 0; i < count; i++)
        {
            if (thisModificationCounter != dkm || count != items.Count)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }

            // Entries that do not resolve to a string are skipped rather than causing a failure.
            StringValue value = ValueHelpers.C(items, i, true, new[] { ValueKind.String }) as StringValue;

            if (value != null)
            {
                yield return value.ToString();
            }
        }
    }

    /// <summary>
    /// Requires a non-empty value and the Xx or zB mode, and throws InvalidOperationException in
    /// any other mode. A missing array is created only for index 0, since any other position would
    /// lie past its end.
    /// </summary>
    private protected override void InsertItem(int index, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351757084));
        }

        Symbol state = DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.n, Symbol.Empty);

        if (!Symbol.Xx.Equals(state) && !Symbol.zB.Equals(state))
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351754469));
        }

        NodeList2 items = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.OT, true, new[] { ValueKind.Array }) as NodeList2;

        // If the list isn't present, a new one must be created.
        if (items == null)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351754376));
            }

            items = NodeList2.GetEmpty();
            ElementExtensions2.AsYhElement(this)[Symbol.OT] = items;
        }

        // Add the value in the list.
        items.Insert(index, StringValue.Z(value));
    }

    /// <summary>
    /// Without an array there is nothing to remove, so every index is out of range.
    /// </summary>
    private protected override void RemoveItem(int index)
    {
        NodeList2 items = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.OT, true, new[] { ValueKind.Array }) as NodeList2;

        if (items == null)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351754385));
        }

        items.RemoveAt(index);
    }

    /// <summary>
    /// Appends the node's full name through Insert, so the same mode and non-empty rules apply.
    /// </summary>
    public void AppendNode(KeyNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351754398));
        }

        Insert(Count, node.GetFullName());
    }

    /// <summary>
    /// Obtains the wrapper through GetOrCreate on the element, with the private constructor as the
    /// factory.
    /// </summary>
    internal static TextItemList Wrap(HashDictionary element)
    {
        return ElementExtensions2.GetOrCreate<TextItemList>((TreeNodeBase)element, () => new TextItemList(element));
    }
}
