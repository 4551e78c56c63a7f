internal sealed partial class DictionaryValueReader : DeferredBase
{
    /// <summary>
    /// Stores the dictionary as the wrapped source and registers this reader as its owner.
    /// </summary>
    private DictionaryValueReader(HashDictionary dictionary)
    {
        source = dictionary;
        source.Owner(this);
    }

    internal static DictionaryValueReader Create(HashDictionary dictionary) => ElementExtensions2.GetOrCreate<DictionaryValueReader>(dictionary, () => new DictionaryValueReader(dictionary));
    internal override TreeNodeBase GetOrCreateResult() => source;
    /// <summary>
    /// Returns null unless the entry under Symbol.lw equals Symbol.ZB. The number under fL inside
    /// the ow dictionary then picks the result: 1 gives NoChanges, 3 gives
    /// AllowFormFillingAndAnnotations, and any other number, a missing entry or a wrong type gives
    /// AllowFormFilling.
    /// </summary>
    public SignatureFlags? GetLegacyValue()
    {
        if (!Symbol.ZB.Equals(DictionaryChain.GetValueOrDefault(source, Symbol.lw, Symbol.Empty)))
            return null;
        if (DictionaryChain.GetResolvedValue(source, Symbol.ow, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary parameters)
            if (DictionaryChain.GetResolvedValue(parameters, Symbol.fL, true, new ValueKind[] { ValueKind.Number }) is IntegerValue permission)
                switch (permission.GetEmpty())
                {
                    case 1:
                        return SignatureFlags.NoChanges;
                    case 3:
                        return SignatureFlags.AllowFormFillingAndAnnotations;
                }
        return SignatureFlags.AllowFormFilling;
    }

    public TextItemList GetCompanion()
    {
        // Needs the entry under Symbol.lw to equal Symbol.pT and the ow entry to resolve to a
        // dictionary; otherwise null.
        if (!Symbol.pT.Equals(DictionaryChain.GetValueOrDefault(source, Symbol.lw, Symbol.Empty)) || !(DictionaryChain.GetResolvedValue(source, Symbol.ow, true, new ValueKind[] { ValueKind.Dictionary }) is HashDictionary parameters))
            return null;
        return TextItemList.Wrap(parameters);
    }
}
