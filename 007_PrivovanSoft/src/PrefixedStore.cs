using System;
using System.Collections.Generic;

/// <summary>
/// Represents a collection of properties that share a common name prefix.
/// </summary>
internal sealed class PrefixedStore : PropertyCollection, IEnumerable<KeyValuePair<string, string>>
{
    private readonly string _prefix;
    private readonly NodeBase _store;

    internal PrefixedStore(string prefix, NodeBase store)
    {
        _prefix = prefix;
        _store = store;
    }

    /// <summary>
    /// Gets or sets the user property value.
    /// </summary>
    /// <param name="name">The user property name.</param>
    /// <returns>User property value.</returns>
    public string this[string name]
    {
        // Every key is stored in the shared node with the prefix in front, so this view only
        // reaches its own entries.
        get { return PropertyStore.Z(_store, _prefix + ValidateName(name)); }
        set { PropertyStore.Z(_store, _prefix + ValidateName(name), value, false); }
    }

    /// <summary>
    /// Removes a user property.
    /// </summary>
    /// <param name="name">The user property name.</param>
    public void Remove(string name)
    {
        // Removal is done by assigning null through the setter. Names that are not present are
        // ignored.
        if (Contains(name))
            this[name] = null;
    }

    /// <summary>
    /// Gets a value indicating whether the <see cref="PrefixedStore">collection</see> contains a user property with the specified name.
    /// </summary>
    /// <param name="name">Name of the property to search.</param>
    /// <returns>True if the element is in the collection; otherwise, false.</returns>
    public bool Contains(string name)
    {
        return PropertyStore.mtg(_store, _prefix + ValidateName(name));
    }

    /// <summary>
    /// Rejects names that start with the reserved key, that contain ';', or that contain any
    /// character CharClassifier.C flags. The name is returned unchanged otherwise.
    /// </summary>
    private static string ValidateName(string name)
    {
        if (name.StartsWith(KeyNames.u9, StringComparison.OrdinalIgnoreCase))
            throw new DomException(ErrorCode2.Syntax);

        //protect for SemiColonNotAllow
        if (name.IndexOf(';') >= 0)
            throw new DomException(ErrorCode2.Syntax);

        //protect for IllegalKey
        for (int i = 0; i < name.Length; i++)
        {
            if (CharClassifier.C(name[i]))
                throw new DomException(ErrorCode2.Syntax);
        }

        return name;
    }

    /// <summary>
    /// Returns an enumerator that iterates through a <see cref="PrefixedStore">collection</see>.
    /// </summary>
    /// <returns>An <see cref="IEnumerator{T}">IEnumerator</see> object that can be used to iterate through the collection.</returns>
    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
        using (IEnumerator<EntryItem> enumerator = _store.GetEntries().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                EntryItem current = enumerator.Current;
                // Only entries with a null y are listed. The prefix match ignores case, and the
                // prefix is stripped from the returned names.
                if (current.y == null && current.u.StartsWith(_prefix, StringComparison.OrdinalIgnoreCase))
                {
                    string text = current.u.Remove(0, _prefix.Length);
                    string value = current.C;
                    yield return new KeyValuePair<string, string>(text, value);
                }
            }
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
