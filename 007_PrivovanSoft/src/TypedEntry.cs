/*
 * Wraps a HashDictionary and exposes its TypeName and SubtypeName entries as text stored in Symbol
 * values. Wrap obtains the wrapper for a dictionary through ElementExtensions2.GetOrCreate,
 * supplying a factory that builds a new one. CreateDefault makes a fresh dictionary and marks it
 * with the default entry kind before wrapping it.
 */
using System;

internal sealed class TypedEntry : DeferredBase
{
    private TypedEntry(HashDictionary dictionary)
    {
        this.dictionary = dictionary;
    }

    internal override TreeNodeBase GetOrCreateResult()
    {
        return this.dictionary;
    }

    public string GetTypeName()
    {
        // An absent entry gives null, while an entry of a kind other than Name throws from
        // GetResolvedValue.
        var symbol = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.TypeName, true, new ValueKind[] { ValueKind.Name }) as Symbol;
        if (symbol == null)
            return null;
        return symbol.GetEmpty();
    }

    public void SetTypeName(string value)
    {
        // The type name is required, so null or empty text is rejected, whereas an empty subtype
        // name removes its entry instead.
        if (string.IsNullOrEmpty(value))
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351781587));
        dictionary[Symbol.TypeName] = Symbol.FromText(value);
    }

    public string GetSubtypeName()
    {
        var symbol = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.SubtypeName, true, new ValueKind[] { ValueKind.Name }) as Symbol;
        if (symbol == null)
            return null;
        return symbol.GetEmpty();
    }

    public void SetSubtypeName(string value)
    {
        if (string.IsNullOrEmpty(value))
            this.dictionary.Remove(Symbol.SubtypeName);
        else
            dictionary[Symbol.SubtypeName] = Symbol.FromText(value);
    }

    public override string ToString()
    {
        // A missing name is concatenated as empty text.
        return this.GetTypeName() + EmbeddedStrings.GetString(-1352011435) + this.GetSubtypeName();
    }

    internal static TypedEntry Wrap(HashDictionary dictionary)
    {
        Func<TypedEntry> factory = () => new TypedEntry(dictionary);
        return ElementExtensions2.GetOrCreate((TreeNodeBase)dictionary, factory);
    }

    internal static TypedEntry CreateDefault()
    {
        var dictionary = HashDictionary.CreateDefault();
        dictionary[Symbol.EntryKind] = Symbol.DefaultEntryKind;
        return TypedEntry.Wrap(dictionary);
    }
}
