/*
 * Maps the Symbol stored under Symbol.bw on an element to a KeyType through a fixed static table.
 * The constructor is private, so instances come only from Create, which hands a factory to
 * ElementExtensions2.GetOrCreate.
 */
using System.Collections.Generic;

internal sealed class KeyTypeMapper : ClonedObject
{
    private static readonly Dictionary<Symbol, KeyType> dictionary = new Dictionary<Symbol, KeyType>
    {
        [Symbol.iy] = KeyType.Unknown_1,
        [Symbol.c2] = KeyType.Unknown_2,
        [Symbol.QS] = KeyType.Unknown_3,
        [Symbol.By] = KeyType.Unknown_4,
        [Symbol.uU] = KeyType.Unknown_5,
        [Symbol.kd] = KeyType.Unknown_6,
        [Symbol.edi] = KeyType.Unknown_7
    };

    private KeyTypeMapper(HashDictionary source) : base(source)
    {
		fre = new nI(this);
    }

    public override KeyType GetKeyType()
    {
        // Symbol.Empty is the default when the entry is absent, and any symbol not in the table
        // gives default(KeyType).
        if (!dictionary.TryGetValue(DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.bw, Symbol.Empty), out KeyType result))
        {
            return default;
        }

        return result;
    }

    internal static KeyTypeMapper Create(HashDictionary source)
    {
        return ElementExtensions2.GetOrCreate<KeyTypeMapper>(source, () => new KeyTypeMapper(source));
    }
}
