using System;

internal class FeatureValue : PageElement
{
    private protected FeatureValue(HashDictionary dictionary) : base(dictionary) { }

    internal TypedValue GetRoot()
    {
        // The entry may be a name or an array. A name maps through FromKind, and anything else is
        // parsed as a list.
        VisitableNode node = DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.ColorSpace, ValueKind.Array, ValueKind.Name);
        Symbol symbol = node as Symbol;
        return symbol != null ? TypedValue.FromKind(symbol) : TypedValue.ParseFrom((NodeList2)node);
    }

    internal ColorValue? GetOptionalNumbers()
    {
        NodeList2 list = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Background, true, ValueKind.Array);
        // Returns null when Background is absent. Every item must be a NumericValue, or the cast
        // throws.
        return list != null ? new ColorValue?(new ColorValue(this.GetRoot(), System.Linq.Enumerable.ToArray<double>(System.Linq.Enumerable.Select<VisitableNode, double>((System.Collections.Generic.IEnumerable<VisitableNode>)list, item => ((NumericValue)item).GetEmpty())))) : new ColorValue?();
    }

    internal BoundingBox GetRange()
    {
        NodeList2 list = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.BBox, true, ValueKind.Array);
        return list != null ? BoundingBox.FromHandle(list) : (BoundingBox)null;
    }

    /// <summary>
    /// A missing AntiAlias entry yields BooleanValue.GetDefault().
    /// </summary>
    internal bool HasFlag() => DictionaryChain.GetValueOrDefault<BooleanValue>(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.AntiAlias, BooleanValue.GetDefault()).IsTrue();

    /// <summary>
    /// Dispatches on the required ShadingType number. Types 1 and 4 to 7 yield this class, cached
    /// on the dictionary by GetOrCreate, while types 2 and 3 go to their own factories.
    /// </summary>
    public static FeatureValue Create(HashDictionary dictionary)
    {
        if (dictionary == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749413));
        IntegerValue shadingType = (IntegerValue)DictionaryChain.GetResolvedRequiredValue(dictionary, Symbol.ShadingType, ValueKind.Number);
        switch (shadingType.GetEmpty())
        {
            case 1:
                return ElementExtensions2.GetOrCreate<FeatureValue>((TreeNodeBase)dictionary, () => new FeatureValue(dictionary));
            case 2:
                return ValueArrayReader.Create(dictionary);
            case 3:
                return ArrayValue.Create(dictionary);
            case 4:
            case 5:
            case 6:
            case 7:
                // Types 4 to 7 need dictionary.GetEmpty() to be non-null. Otherwise they fall
                // through to the same error as an unknown type.
                if (dictionary.GetEmpty() != null)
                    return ElementExtensions2.GetOrCreate<FeatureValue>((TreeNodeBase)dictionary, () => new FeatureValue(dictionary));
                break;
        }
        throw KeyedDefinition.CreateRoot(dictionary, Symbol.ShadingType, shadingType, ValueKind.Number);
    }
}
