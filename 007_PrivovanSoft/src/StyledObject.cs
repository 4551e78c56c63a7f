internal abstract partial class StyledObject : KeyNode
{
    /// <summary>
    /// Holds the candidate name in a field so that Matches can be passed to Enumerable.Any as a
    /// predicate while the candidate changes between attempts.
    /// </summary>
    private sealed class ValuePredicateHolder
    {
        public StringValue expectedIdentity;

        internal bool Matches(VisitableNode node)
        {
            return expectedIdentity.Equals(node);
        }
    }

    /// <summary>
    /// A single shared instance whose methods act as Select projections over a dictionary and its
    /// parents. The JL selectors all ask for an Array value; the fU and HB selectors pass an empty
    /// kind list.
    /// </summary>
    [System.Serializable]
    private sealed class Selectors
    {
        public static readonly Selectors Instance = new Selectors();

        internal VisitableNode SelectArrayItem(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.JL, true, new ValueKind[1] { ValueKind.Array });
        }

        internal VisitableNode SelectArrayItemAlt(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.JL, true, new ValueKind[1] { ValueKind.Array });
        }

        internal VisitableNode SelectArrayItemB(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.JL, true, new ValueKind[1] { ValueKind.Array });
        }

        internal VisitableNode SelectArrayItemC(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.JL, true, new ValueKind[1] { ValueKind.Array });
        }

        internal VisitableNode SelectFirstKey(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.fU, true, new ValueKind[0]);
        }

        internal VisitableNode SelectSecondKey(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.HB, true, new ValueKind[0]);
        }

        internal VisitableNode SelectArrayItemD(HashDictionary dictionary)
        {
            return DictionaryChain.GetResolvedValue(dictionary, Symbol.JL, true, new ValueKind[1] { ValueKind.Array });
        }
    }

    /// <summary>
    /// Same shape as ValuePredicateHolder and used by TransferMetadata. It compares each existing
    /// name against expectedValue through StringValue.Equals.
    /// </summary>
    private sealed class PredicateHolder
    {
        public StringValue expectedValue;

        internal bool Matches(VisitableNode node)
        {
            return expectedValue.Equals(node);
        }
    }

    private protected StyledObject(HashDictionary node, string name) : base(node)
    {
        // The CellText record is created once with this object and the given name, and GetNodeSet
        // returns it.
        formatRecord = new CellText(this, name);
    }

    public CellText GetNodeSet()
    {
        return (CellText)(object)formatRecord;
    }

    public bool GetFlag()
    {
        return ANFgC();
    }

    public void SetFlagTwo(bool value)
    {
        ANFgC(value);
    }

    /// <summary>
    /// Reads bit 2 of the flags, the same bit that SetFlagFour writes.
    /// </summary>
    public bool GetValue()
    {
        return base.HasFlags(2);
    }

    public void SetFlagFour(bool value)
    {
        SetFlags(value, 2);
    }

    /// <summary>
    /// Reads the alternate value that ValidateName stores, cast to string.
    /// </summary>
    public string GetText()
    {
        return (string)ReadAlternateValue();
    }

    public void ValidateName(string value)
    {
        WriteAlternateValue(value);
    }

    /// <summary>
    /// Returns null when there is no first entry. When the first entry has no Symbol.ax array, or
    /// this node's GetEmpty() value is not in it, the result is -1; otherwise it is that value's
    /// position. For example, an ax array of [A, B, C] with this node's value B gives 1.
    /// </summary>
    private protected int? GetIndex()
    {
        HashDictionary first = GetFirstEntry();
        if (first != null)
        {
            NodeList2 indexes = (NodeList2)DictionaryChain.GetResolvedValue(first, Symbol.ax, true, new ValueKind[1] { ValueKind.Array });
            if (indexes != null)
            {
                return indexes.IndexOf(((ClonableNode)frd).GetEmpty());
            }
            return -1;
        }
        return null;
    }

    private protected string GetValue2()
    {
        // A name stored on this node's own JL array takes priority. If that array exists but its
        // first item is not a string, the result is null with no fallback to the shared list.
        NodeList2 list = DictionaryChain.GetResolvedValue(frd, Symbol.JL, true, new ValueKind[1] { ValueKind.Array }) as NodeList2;
        if (list != null)
        {
            StringValue text = ValueHelpers.GetResolvedObject(list, 0, true, new ValueKind[1] { ValueKind.String }) as StringValue;
            if (text == null)
            {
                return null;
            }
            return text.ToString();
        }
        // Null and -1 are both treated as "not indexed" here.
        int index = GetIndex().GetValueOrDefault(-1);
        if (index > -1)
        {
            // The shared names come from the first JL array found while walking the parents. For
            // example, index 2 with names ["a", "b", "c"] gives "c".
            NodeList2 names = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<NodeList2>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(frd, false), Selectors.Instance.SelectArrayItem)));
            if (names != null)
            {
                StringValue name = ValueHelpers.GetResolvedObject(names, index, true, new ValueKind[1] { ValueKind.String }) as StringValue;
                if (name != null)
                {
                    return name.ToString();
                }
            }
        }
        return null;
    }

    private protected void SetTextValue(string value)
    {
        // A null or empty name is rejected before any state changes.
        if (string.IsNullOrEmpty(value))
        {
            throw ExceptionFactory.ArgumentFormatted(new object[] { EmbeddedStrings.GetString(-1352025634) });
        }
        int index = GetIndex().GetValueOrDefault(-1);
        if (index > -1)
        {
            NodeList2 names = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<NodeList2>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(frd, false), Selectors.Instance.SelectArrayItemAlt)));
            // If no ancestor holds a name list, an empty one is created on the first entry so that
            // every indexed sibling shares it.
            if (names == null)
            {
                names = NodeList2.GetEmpty();
                GetFirstEntry()[Symbol.JL] = names;
            }
            // The node's own JL array is dropped so that the shared list becomes the only source
            // of this name.
            frd.Remove(Symbol.JL);
            // Pads the list until the index fits, filling each new slot with a generated
            // placeholder whose counter increments until it matches no existing name. For example,
            // index 2 with one existing name adds two placeholders before slot 2 is overwritten.
            while (index >= names.Count)
            {
                ValuePredicateHolder holder = new ValuePredicateHolder();
                int num = 0;
                do
                {
                    holder.expectedIdentity = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1351754992), (object)(++num)));
                }
                while (System.Linq.Enumerable.Any(names, holder.Matches));
                names.Add(holder.expectedIdentity);
            }
            names[index] = StringValue.Z(value);
            return;
        }
        // Without an index, the name is stored as a one-element JL array on this node alone.
        frd[Symbol.JL] = NodeList2.FromArray(new StringValue[] { StringValue.Z(value) });
    }

    internal override void EnsureDefaults()
    {
        // Runs only when this node has no JL array of its own. It then moves its name out of the
        // shared list into a one-element JL array on this node.
        if (!frd.ContainsKey(Symbol.JL))
        {
            int index = GetIndex().GetValueOrDefault(-1);
            if (index > -1)
            {
                NodeList2 names = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<NodeList2>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(frd, false), Selectors.Instance.SelectArrayItemB)));
                if (names != null && index < names.Count)
                {
                    VisitableNode item = ValueHelpers.GetResolvedObject(names, index, true, new ValueKind[1] { ValueKind.String });
                    // The slot is removed even when it does not hold a string. RemoveAt shifts
                    // every later name down by one.
                    names.RemoveAt(index);
                    StringValue name = item as StringValue;
                    if (name != null)
                    {
                        frd[Symbol.JL] = NodeList2.FromArray(new StringValue[] { name });
                    }
                }
            }
        }
        // The base defaults run in every case, after any name has been moved.
        base.EnsureDefaults();
    }

    private protected override void TransferMetadata(HashDictionary target)
    {
        base.TransferMetadata(target);
        // A lifted comparison: a null index compares false, so nodes without a first entry skip
        // the name transfer.
        if (GetIndex() > -1)
        {
            PredicateHolder holder = new PredicateHolder();
            holder.expectedValue = null;
            // This does the reverse of EnsureDefaults. The node's own first name is taken and its
            // JL array removed, so the name lives only in the shared list.
            NodeList2 existing = DictionaryChain.GetResolvedValue(frd, Symbol.JL, true, new ValueKind[1] { ValueKind.Array }) as NodeList2;
            if (existing != null)
            {
                frd.Remove(Symbol.JL);
                holder.expectedValue = (StringValue)ValueHelpers.GetResolvedObject(existing, 0, true, new ValueKind[1] { ValueKind.String });
            }
            NodeList2 names = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<NodeList2>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(frd, false), Selectors.Instance.SelectArrayItemC)));
            // If no ancestor list exists, a new empty one is stored on the target dictionary.
            if (names == null)
            {
                names = NodeList2.GetEmpty();
                target[Symbol.JL] = names;
            }
            // With no name of its own, the node gets a generated placeholder, with the counter
            // incrementing until the placeholder differs from every name already in the list.
            if (holder.expectedValue == null)
            {
                int num = 0;
                do
                {
                    holder.expectedValue = StringValue.Z(string.Format(EmbeddedStrings.GetString(-1351754992), (object)(++num)));
                }
                while (System.Linq.Enumerable.Any(names, holder.Matches));
            }
            // The name is appended at the end of the list.
            names.Add(holder.expectedValue);
        }
    }

    private protected override void CopyFrom(ClonedObject source)
    {
        base.CopyFrom(source);
        // The writable document is taken first, because every node copied below is re-keyed to it.
        Document4 document = ((ClonableNode)frd).ValidateWritable();
        // The fU and HB values are taken from the source or its nearest ancestor that has them.
        // ClonableNode values are re-keyed to this document and made writable, and other values
        // are shared as they are.
        VisitableNode firstKey = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<VisitableNode>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)source), true), Selectors.Instance.SelectFirstKey)));
        if (firstKey != null)
        {
            HashDictionary own = ElementExtensions2.AsYhElement((DeferredBase)this);
            Symbol key = Symbol.fU;
            ClonableNode node = firstKey as ClonableNode;
            own[key] = ((node == null) ? firstKey : NodeKeyExtensions.AssignKeyToNode(node, document).WithReadOnly(false));
        }
        VisitableNode secondKey = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<VisitableNode>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)source), true), Selectors.Instance.SelectSecondKey)));
        if (secondKey != null)
        {
            HashDictionary own2 = ElementExtensions2.AsYhElement((DeferredBase)this);
            Symbol key2 = Symbol.HB;
            ClonableNode node2 = secondKey as ClonableNode;
            own2[key2] = ((node2 == null) ? secondKey : NodeKeyExtensions.AssignKeyToNode(node2, document).WithReadOnly(false));
        }
        // A JL array on the source itself is copied whole and ends the method. Otherwise the name
        // is taken from the shared list at the source's index and stored as this node's own
        // one-element JL array.
        NodeList2 sourceNames = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)source), Symbol.JL, true, new ValueKind[1] { ValueKind.Array }) as NodeList2;
        if (sourceNames != null)
        {
            frd[Symbol.JL] = NodeKeyExtensions.AssignKeyToNode(sourceNames, document).WithReadOnly(false);
            return;
        }
        int sourceIndex = ((StyledObject)source).GetIndex().GetValueOrDefault(-1);
        if (sourceIndex > -1)
        {
            NodeList2 names = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<NodeList2>(System.Linq.Enumerable.Select(DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)source), false), Selectors.Instance.SelectArrayItemD)));
            // If the index is out of range for the shared list, or the slot is not a string, no
            // name is copied.
            if (names != null && sourceIndex < names.Count)
            {
                StringValue name = ValueHelpers.GetResolvedObject(names, sourceIndex, true, new ValueKind[1] { ValueKind.String }) as StringValue;
                if (name != null)
                {
                    frd[Symbol.JL] = NodeList2.FromArray(new StringValue[] { name });
                }
            }
        }
    }
}
