using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Dictionary view whose values are wrapped by the factory; entries cannot be inserted or removed
/// by index.
/// </summary>
internal sealed class TypedDictionary<T0> : DynamicList<KeyValuePair<Symbol, T0>>, IList,
    ICollection, IEnumerable, IList<KeyValuePair<Symbol, T0>>,
    ICollection<KeyValuePair<Symbol, T0>>, IEnumerable<KeyValuePair<Symbol, T0>> where T0 : PageElement
{
    public TypedDictionary(Func<TreeNodeBase> owner, Func<TreeNodeBase> creator,
        Action resetAction, Func<VisitableNode, T0> factory) : base(owner, creator)
    {
        this.resetAction = resetAction;
        this.factory = factory;
    }

    private protected override IEnumerable<KeyValuePair<Symbol, T0>> GetEntries()
    {
        HashDictionary dictionary = ElementExtensions2.AsYhElement(this);
        if (dictionary == null) return Array.Empty<KeyValuePair<Symbol, T0>>();

        return from entry in dictionary
               select this.ToPair(entry);
    }
    private protected override void InsertEntry(int index, KeyValuePair<Symbol, T0> item)
    {
        throw new NotSupportedException();
    }

    private protected override void RemoveAt2(int index)
    {
        throw new NotSupportedException();
    }

    private protected override void GetCount()
    {
        this.resetAction();
    }

    /// <summary>
    ///   Gets the object stored under the given key, or the default value if there is none.
    /// </summary>
    /// <param name="key">
    ///   Name of the entry.
    /// </param>
    public T0 this[Symbol key]
    {
        // A missing key gives default rather than throwing.
        get => this.TryGetValue(key, out var found) ? found : default;
        set
        {
            // Values are stored read-only, and the version bump invalidates running enumerations.
            ElementExtensions2.GetYhOrDefault(this)[key] = value.GetOrCreateResult().WithReadOnly(true);
            this.version++;
        }
    }

    /// <summary>
    ///   Checks whether contains the specified key.
    /// </summary>
    public bool HasKey(Symbol key)
    {
        return (this.GetOrCreateResult() as HashDictionary)?.ContainsKey(key) == true;
    }

    /// <summary>
    ///   Adds the object under the specified key.
    /// </summary>
    public void AddKey(Symbol key, T0 value)
    {
        // Fails on an existing key; use the indexer to replace.
        if (this.HasKey(key)) throw ExceptionFactory.ArgumentUnsupported();
        ElementExtensions2.GetYhOrDefault(this)[key] = value.GetOrCreateResult().WithReadOnly(true);
        this.version++;
    }

    /// <summary>
    ///   Removes object with <paramref name="key"/> key.
    /// </summary>
    public bool RemoveKey(Symbol key)
    {
        if ((this.GetOrCreateResult() as HashDictionary)?.Remove(key) == true)
        {
            this.version++;
            return true;
        }
        return false;
    }


    /// <summary>
    ///   Tries to find the object in the dictionary with the given key.
    /// </summary>
    public bool TryGetValue(Symbol key, out T0 value)
    {
        HashDictionary dictionary = ElementExtensions2.AsYhElement(this);
        // Resolution accepts any value kind; every found value goes through the factory.
        VisitableNode found = dictionary == null
            ? null
            : DictionaryChain.GetResolvedValue(dictionary, key, true, Array.Empty<ValueKind>());
        if (found != null)
        {
            value = this.factory(found);
            return true;
        }
        value = default;
        return false;

    }

    /// <summary>
    ///   Puts together the name of a dictionary entry and the typed object
    ///   created from its value.
    /// </summary>
    /// <param name="entry">
    ///   The entry to convert.
    /// </param>
    /// <returns>
    ///   A KeyValuePair object that contains the converted values.
    /// </returns>
    private KeyValuePair<Symbol, T0> ToPair(NamedValue3 entry)
    {
        return new KeyValuePair<Symbol, T0>(entry.Key(), this.factory(entry.Value().CanMerge()));
    }

    private readonly Action resetAction;

    private readonly Func<VisitableNode, T0> factory;
}
