/*
 * Presents two parallel entries of the dictionary under the style's Symbol.kC entry as an editable
 * list of ScopedKey: names under Symbol.GS and booleans under Symbol.x, each stored either as one
 * value or as an array. Reads resolve both entries again on every call and pair them by position.
 * Writes create the dictionary when needed, turn a single value into an array as items are added,
 * and drop the Symbol.kC entry when the last name is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

internal sealed class NamedItemList : ListBase<ScopedKey>, IList, ICollection, IEnumerable, IList<ScopedKey>, ICollection<ScopedKey>, IEnumerable<ScopedKey>
{
    /// <summary>
    /// The only state; every call resolves through it, so changes made to the style elsewhere show
    /// on the next read.
    /// </summary>
    private PdfMarkupStyle style;

    internal NamedItemList(PdfMarkupStyle action1)
    {
        style = action1;
    }

    [SpecialName]
    internal override TreeNodeBase Owner()
    {
        return null;
    }

    private protected override int GetCount()
        => GetItems().Count();

    private protected override bool IsFixedSize()
        => false;

    private protected override IEnumerable<ScopedKey> GetItems()
    {
        // A missing Symbol.kC entry, or one that is not a dictionary, reads as an empty list.
        HashDictionary? properties = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(style), Symbol.kC, true, [ValueKind.Dictionary]) as HashDictionary;
        if (properties == null)
        {
            return Enumerable.Empty<ScopedKey>();
        }
        Symbol[] array;
        VisitableNode names = DictionaryChain.GetResolvedValue(properties, Symbol.GS, true, [ValueKind.Name, ValueKind.Array]);
        if (names is NodeList2 nameArray)
        {
            array = nameArray.Select((Func<VisitableNode, Symbol>)delegate (VisitableNode node)
            {
                return (Symbol)node;
            }).ToArray();
        }
        else if (names is Symbol name)
        {
            array = new Symbol[1] { name };
        }
        else
        {
            return Enumerable.Empty<ScopedKey>();
        }
        bool[] flags;
        VisitableNode flagsValue = DictionaryChain.GetResolvedValue(properties, Symbol.x, true, [ValueKind.Boolean, ValueKind.Array]);
        if (flagsValue is NodeList2 flagArray)
        {
            flags = flagArray.Select((VisitableNode node) => ((BooleanValue)node).mvf()).ToArray();
        }
        else if (flagsValue is BooleanValue flag)
        {
            flags = [flag.mvf()];
        }
        else
        {
            // With no boolean entry the array is empty, so every item below reads as true.
            flags = [];
        }
        Symbol[] src = array;
        // Pairs names with booleans by position, and a name past the end of the boolean array
        // counts as true: names [A, B, C] with booleans [false] give (A, false), (B, true), (C,
        // true).
        return src.Select((Symbol key, int index) => new ScopedKey(key, index >= flags.Length || flags[index]));
    }

    private protected override void InsertItem(int index, ScopedKey item)
    {
        if (item.Key() == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780400));
        }
        // The key must pass jtp on the style's field set, else an ArgumentException naming the key
        // is thrown.
        if (!this.style.GetFieldSet().jtp(item.Key()))
        {
            throw new ArgumentException($"{EmbeddedStrings.GetString(-1351780413)}{item.Key()}{EmbeddedStrings.GetString(-1351747314)}{EmbeddedStrings.GetString(-1351780361)}{EmbeddedStrings.GetString(-1351780833)}");
        }
        HashDictionary properties = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.style), Symbol.kC, true, [ValueKind.Dictionary]) as HashDictionary;
        if (properties == null)
        {
            // With no dictionary the list is empty, so only position 0 is valid; the new
            // dictionary gets an empty names array so the step below inserts into it.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351780809));
            }
            properties = HashDictionary.CreateDefault();
            properties[Symbol.GS] = NodeList2.GetEmpty();
            ElementExtensions2.AsYhElement(this.style)[Symbol.kC] = properties.WithReadOnly(true);
        }
        VisitableNode names = DictionaryChain.GetResolvedValue(properties, Symbol.GS, true, [ValueKind.Name, ValueKind.Array]);
        if (names is NodeList2 nameArray)
        {
            nameArray.Insert(index, item.Key());
        }
        else if (names is Symbol)
        {
            Symbol value = names as Symbol;
            nameArray = NodeList2.GetEmpty();
            nameArray.Insert(0, value);
            nameArray.Insert(index, item.Key());
            properties[Symbol.GS] = nameArray;
        }
        else
        {
            // No names entry: only position 0 is allowed, and the key is stored as a single
            // Symbol.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351780822));
            }
            properties[Symbol.GS] = item.Key();
        }
        VisitableNode flagsValue = DictionaryChain.GetResolvedValue(properties, Symbol.x, true, [ValueKind.Boolean, ValueKind.Array]);
        if (flagsValue is NodeList2 flagArray)
        {
            // Missing flags read as true, so the boolean array can be shorter than the names; it
            // is padded with BooleanValue.u() until its length reaches index, which puts the flag
            // at its name's position: [true] with index 3 becomes [true, u, u] plus the new flag.
            while (index > flagArray.Count)
            {
                flagArray.Add(BooleanValue.u());
            }
            flagArray.Insert(index, BooleanValue.Z(item.IsEnabled()));
        }
        else if (flagsValue is BooleanValue flag)
        {
            flagArray = NodeList2.GetEmpty();
            flagArray.Insert(0, flag);
            while (index > flagArray.Count)
            {
                flagArray.Add(BooleanValue.u());
            }
            flagArray.Insert(index, BooleanValue.Z(item.IsEnabled()));
            properties[Symbol.x] = flagArray;
        }
        else if (index == 0)
        {
            properties[Symbol.x] = BooleanValue.Z(item.IsEnabled());
        }
        else
        {
            flagArray = NodeList2.GetEmpty();
            while (index > flagArray.Count)
            {
                flagArray.Add(BooleanValue.u());
            }
            flagArray.Insert(index, BooleanValue.Z(item.IsEnabled()));
            properties[Symbol.x] = flagArray;
        }
    }

    private protected override void RemoveItemAt(int index)
    {
        HashDictionary properties = (HashDictionary)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.style), Symbol.kC, true, [ValueKind.Dictionary]);
        VisitableNode names = DictionaryChain.GetResolvedValue(properties, Symbol.GS, true, [ValueKind.Name, ValueKind.Array]);
        if (names is NodeList2 nameArray)
        {
            nameArray.RemoveAt(index);
            // Removing the last name drops the whole Symbol.kC entry from the style, booleans
            // included.
            if (nameArray.Count == 0)
            {
                ElementExtensions2.AsYhElement(this.style).Remove(Symbol.kC);
                return;
            }
        }
        else
        {
            // A single stored name can only be removed at position 0, which also drops the
            // Symbol.kC entry.
            if (names is Symbol)
            {
                if (index != 0)
                {
                    throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351780831));
                }
                ElementExtensions2.AsYhElement(this.style).Remove(Symbol.kC);
                return;
            }
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351780780));
        }
        // A boolean array with no entry at index had no stored flag for this item, so nothing is
        // removed; a single stored boolean belongs to item 0 and is dropped only then.
        if (DictionaryChain.GetResolvedValue(properties, Symbol.x, true, [ValueKind.Boolean, ValueKind.Array]) is NodeList2 flagArray)
        {
            if (index < flagArray.Count)
            {
                flagArray.RemoveAt(index);
                if (flagArray.Count == 0)
                {
                    properties.Remove(Symbol.x);
                }
            }
        }
        else if (index == 0)
        {
            properties.Remove(Symbol.x);
        }
    }
}
