/*
 * Wraps one dictionary and exposes six typed resource maps (text, color, brush, pen, font and
 * image), each backed by a sub-dictionary of the store under its own key. Each TypedDictionary
 * gets four delegates: fetch the sub-dictionary, create and store an empty one, remove it, and
 * convert a raw node into the typed value. Populate rebuilds a separate MT sub-dictionary of
 * read-only entries from change sets, and Find looks entries up there. Reset clears the whole
 * store. Instances come from Create, and Instance wraps a locked default dictionary.
 */
using System.Collections.Generic;

internal sealed class Registry : DeferredBase
{
    /// <summary>
    /// Shared registry over a default dictionary that is locked before wrapping, built in the
    /// static constructor.
    /// </summary>
    public static readonly Registry Instance;

    /// <summary>
    /// Backing dictionary: every typed map reads and writes its sub-dictionary here, Populate and
    /// Find use its MT entry, and Reset clears it.
    /// </summary>
    private HashDictionary store;
    private TypedDictionary<TypedValue> TextState;
    private TypedDictionary<ValueNode2> ColorState;
    private TypedDictionary<FeatureValue> BrushState;
    private TypedDictionary<DataNode> PenState;
    private TypedDictionary<StyleBase> FontState;
    private TypedDictionary<FlagWrapper> ImageState;

    private Registry(HashDictionary dictionary)
    {
        store = dictionary;
        store.Owner(this);
        // The delegates are bound to this instance, so each map always acts on this registry's
        // store under its own key.
        TextState = new TypedDictionary<TypedValue>(GetTextEntries, AddTextEntries, RemoveTextEntries, CreateText);
        ColorState = new TypedDictionary<ValueNode2>(GetColorEntries, AddColorEntries, RemoveColorEntries, CreateColor);
        BrushState = new TypedDictionary<FeatureValue>(GetBrushEntries, AddBrushEntries, RemoveBrushEntries, CreateBrush);
        PenState = new TypedDictionary<DataNode>(GetPenEntries, AddPenEntries, RemovePenEntries, CreatePen);
        FontState = new TypedDictionary<StyleBase>(GetFontEntries, AddFontEntries, RemoveFontEntries, CreateFont);
        ImageState = new TypedDictionary<FlagWrapper>(GetImageEntries, AddImageEntries, RemoveImageEntries, CreateImage);
    }

    static Registry()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        dictionary.SetLocked(true);
        Instance = Create(dictionary);
    }

    internal override TreeNodeBase GetOrCreateResult()
    {
        return store;
    }

    public TypedDictionary<TypedValue> GetTextState()
    {
        return TextState;
    }

    public TypedDictionary<ValueNode2> GetColorState()
    {
        return ColorState;
    }

    public TypedDictionary<FeatureValue> GetBrushState()
    {
        return BrushState;
    }

    public TypedDictionary<DataNode> GetPenState()
    {
        return PenState;
    }

    public TypedDictionary<StyleBase> GetFontState()
    {
        return FontState;
    }

    public TypedDictionary<FlagWrapper> GetImageState()
    {
        return ImageState;
    }

    public HashDictionary Find(Symbol key)
    {
        // Two-level lookup, first the MT sub-dictionary and then key inside it. The result is null
        // when either level is missing or resolves to something other than a HashDictionary.
        HashDictionary entries = DictionaryChain.GetResolvedValue(store, Symbol.MT, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        if (entries != null)
        {
            return DictionaryChain.GetResolvedValue(entries, key, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        }
        return null;
    }

    public void Populate(IEnumerable<ChangeSet> changes)
    {
        HashDictionary entries = DictionaryChain.GetResolvedValue(store, Symbol.MT, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        // An existing MT dictionary is cleared and reused; otherwise a new one is created and
        // stored. Either way, entries from a previous call never survive.
        if (entries == null)
        {
            entries = HashDictionary.CreateDefault();
            store[Symbol.MT] = entries;
        }
        else
        {
            entries.Clear();
        }
        int index = 0;
        foreach (ChangeSet change in changes)
        {
            HashDictionary item = HashDictionary.CreateDefault();
            // Only keys listed in dxw that also have accessors in dxx are copied, and null values
            // are skipped, so an item may end up empty.
            foreach (Symbol key in ChangeSet.dxw)
            {
                if (ChangeSet.dxx.TryGetValue(key, out var accessors))
                {
                    VisitableNode value = accessors.Item1(change);
                    if (value != null)
                    {
                        item[key] = value;
                    }
                }
            }
            // The key is the embedded prefix string followed by a running index from 0, so the
            // third change set gets index 2; each item is stored read-only.
            entries[Symbol.FromText($"{EmbeddedStrings.GetString(-1351760405)}{index++}")] = item.WithReadOnly(true);
        }
    }

    public void Reset()
    {
        // Removes every key, including the typed map sub-dictionaries and the MT entries.
        store.Clear();
    }

    public static Registry Create(HashDictionary dictionary)
    {
        // The private constructor is reached only through this factory lambda, keyed on the given
        // dictionary.
        return ElementExtensions2.GetOrCreate<Registry>(dictionary, () => new Registry(dictionary));
    }

    private TreeNodeBase GetTextEntries()
    {
        // The resolved value is cast to HashDictionary, so a value of another type under the key
        // throws InvalidCastException, while a null result stays null; the other getters work the
        // same way.
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.w9, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddTextEntries()
    {
        // Adders overwrite whatever was stored under the key with a fresh default dictionary and
        // return that dictionary to the map.
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.w9] = dictionary;
        return dictionary;
    }

    private void RemoveTextEntries()
    {
        // Removers drop only their own key, leaving the other maps' sub-dictionaries in place.
        store.Remove(Symbol.w9);
    }

    private TreeNodeBase GetColorEntries()
    {
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.Oy, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddColorEntries()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.Oy] = dictionary;
        return dictionary;
    }

    private void RemoveColorEntries()
    {
        store.Remove(Symbol.Oy);
    }

    private TreeNodeBase GetBrushEntries()
    {
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.wS, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddBrushEntries()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.wS] = dictionary;
        return dictionary;
    }

    private void RemoveBrushEntries()
    {
        store.Remove(Symbol.wS);
    }

    private TreeNodeBase GetPenEntries()
    {
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.Kd, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddPenEntries()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.Kd] = dictionary;
        return dictionary;
    }

    private void RemovePenEntries()
    {
        store.Remove(Symbol.Kd);
    }

    private TreeNodeBase GetFontEntries()
    {
        return (HashDictionary)DictionaryChain.GetResolvedValue(store, Symbol.aT, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddFontEntries()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.aT] = dictionary;
        return dictionary;
    }

    private void RemoveFontEntries()
    {
        store.Remove(Symbol.aT);
    }

    private TreeNodeBase GetImageEntries()
    {
        // Unlike the other getters, this one casts to TreeNodeBase, so any tree node resolved
        // under tR is accepted.
        return (TreeNodeBase)DictionaryChain.GetResolvedValue(store, Symbol.tR, true, new ValueKind[] { ValueKind.Dictionary });
    }

    private TreeNodeBase AddImageEntries()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        store[Symbol.tR] = dictionary;
        return dictionary;
    }

    private void RemoveImageEntries()
    {
        store.Remove(Symbol.tR);
    }

    private static TypedValue CreateText(VisitableNode node)
    {
        // A Symbol becomes a value through FromKind; any other node must be a NodeList2, or the
        // cast throws.
        Symbol symbol = node as Symbol;
        if (symbol == null)
        {
            return TypedValue.ParseFrom((NodeList2)node);
        }
        return TypedValue.FromKind(symbol);
    }

    private static ValueNode2 CreateColor(VisitableNode node)
    {
        // Color and brush converters accept either a stream, whose dictionary is used, or a bare
        // dictionary.
        PdfStreamObject stream = node as PdfStreamObject;
        if (stream == null)
        {
            return ValueNode2.FromNode((HashDictionary)node);
        }
        return ValueNode2.FromNode(stream.GetDictionary());
    }

    private static FeatureValue CreateBrush(VisitableNode node)
    {
        PdfStreamObject stream = node as PdfStreamObject;
        if (stream == null)
        {
            return FeatureValue.Create((HashDictionary)node);
        }
        return FeatureValue.Create(stream.GetDictionary());
    }

    private static DataNode CreatePen(VisitableNode node)
    {
        // Pens require a stream object; any other node fails the cast.
        return DataNode.Create((PdfStreamObject)node);
    }

    private static StyleBase CreateFont(VisitableNode node)
    {
        return StyleBase.FromNode((HashDictionary)node);
    }

    private static FlagWrapper CreateImage(VisitableNode node)
    {
        // Images go through FlagWrapper.Wrap, which locks dictionary nodes that contain no
        // indirect reference.
        return FlagWrapper.Wrap((TreeNodeBase)node);
    }
}
