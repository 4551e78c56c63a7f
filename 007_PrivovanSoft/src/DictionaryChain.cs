/*
 * Extension methods that read a keyed value from a HashDictionary and check it against a list of
 * allowed ValueKind values. There are three variants, which differ in how a LazyNode entry is
 * treated: GetTypedValue demands one and replaces it with the result of CanMerge, GetDirectValue
 * rejects one, and GetResolvedValue passes any entry through CanMerge. Each variant returns null
 * for a missing or empty entry when optional is true and throws a KeyedDefinition exception
 * otherwise; the Required wrappers fix optional to false. WalkParents builds on GetResolvedValue
 * to follow Parent entries from one dictionary to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static partial class DictionaryChain
{
    public static VisitableNode GetTypedValue(this HashDictionary dictionary, Symbol key, bool optional, ValueKind[] kinds)
    {
        VisitableNode value;
        if (dictionary.TryGetValue(key, out value) && value != VisitableNode.GetEmpty())
        {
            // A present, non-empty entry that is not a LazyNode fails at once, and it is reported
            // against the IndirectObject kind rather than the requested kinds.
            if (!(value is LazyNode))
                throw KeyedDefinition.CreateNamed(dictionary, key, value, new ValueKind[] { ValueKind.IndirectObject });
            value = value.CanMerge();
            if (value != VisitableNode.GetEmpty())
            {
                // An empty kinds array skips this check, so any kind is accepted; otherwise the
                // value must match one of the listed kinds.
                if (kinds.Length != 0 && !kinds.Any(kind => kind == value.CanMerge()))
                    throw KeyedDefinition.Create(dictionary, key, value, kinds);
                return value;
            }
        }
        if (!optional)
            throw KeyedDefinition.CreateDefault(dictionary, key, kinds);
        return null;
    }

    public static VisitableNode GetRequiredValue(this HashDictionary dictionary, Symbol key, ValueKind[] kinds)
    {
        return DictionaryChain.GetTypedValue(dictionary, key, false, kinds);
    }

    public static VisitableNode GetDirectValue(this HashDictionary dictionary, Symbol key, bool optional, ValueKind[] kinds)
    {
        VisitableNode value;
        if (dictionary.TryGetValue(key, out value) && value != VisitableNode.GetEmpty())
        {
            // Unlike GetTypedValue, a LazyNode entry is an error here, so only entries that are
            // not LazyNode instances are returned.
            if (value is LazyNode)
                throw KeyedDefinition.CreateBound(dictionary, key, value, kinds);
            if (kinds.Length != 0 && !kinds.Any(kind => kind == value.CanMerge()))
                throw KeyedDefinition.Create(dictionary, key, value, kinds);
            return value;
        }
        if (!optional)
            throw KeyedDefinition.CreateDefault(dictionary, key, kinds);
        return null;
    }

    public static VisitableNode GetDirectRequiredValue(this HashDictionary dictionary, Symbol key, ValueKind[] kinds)
    {
        return DictionaryChain.GetDirectValue(dictionary, key, false, kinds);
    }

    public static VisitableNode GetResolvedValue(this HashDictionary dictionary, Symbol key, bool optional, ValueKind[] kinds)
    {
        VisitableNode value;
        // There is no empty check before CanMerge, so an entry counts as missing only when its
        // CanMerge result is the empty node.
        if (dictionary.TryGetValue(key, out value))
        {
            value = value.CanMerge();
            if (value != VisitableNode.GetEmpty())
            {
                if (kinds.Length != 0 && !kinds.Any(kind => kind == value.CanMerge()))
                    throw KeyedDefinition.Create(dictionary, key, value, kinds);
                return value;
            }
        }
        if (!optional)
            throw KeyedDefinition.CreateDefault(dictionary, key, kinds);
        return null;
    }

    public static VisitableNode GetResolvedRequiredValue(this HashDictionary dictionary, Symbol key, ValueKind[] kinds)
    {
        return DictionaryChain.GetResolvedValue(dictionary, key, false, kinds);
    }

    public static T GetValueOrDefault<T>(this HashDictionary dictionary, Symbol key, T defaultValue) where T : VisitableNode
    {
        // The allowed kind comes from defaultValue, so defaultValue must not be null. A missing
        // entry, or a value that is not a T, yields defaultValue, while a present entry of another
        // kind throws from GetResolvedValue.
        var value = DictionaryChain.GetResolvedValue(dictionary, key, true, new ValueKind[] { defaultValue.CanMerge() }) as T;
        if (value == null)
            return defaultValue;
        return value;
    }

    public static IEnumerable<HashDictionary> WalkParents(this HashDictionary dictionary, bool includeSelf)
    {
        // Each step reads the optional Parent entry, which must be of the Dictionary kind; the
        // selector returns null when that entry is missing.
        return dictionary.WalkChain(includeSelf, current => (HashDictionary)current.GetResolvedValue(Symbol.Parent, true, new ValueKind[] { ValueKind.Dictionary }));
    }

    public static IEnumerable<HashDictionary> WalkChain(this HashDictionary dictionary, bool includeSelf, Func<HashDictionary, HashDictionary> selector)
    {
        return new ChainEnumerator(-2) { sourceArg = dictionary, includeSelfArg = includeSelf, selectorArg = selector };
    }
}
