/*
 * Wraps a Dictionary behind IDictionary so that every write passes through null, read-only and
 * IsValidEntry checks, while reads and enumeration go straight to the inner dictionary. Subclasses
 * choose the key comparer and may narrow IsValidEntry; the read-only flag is fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Dictionary using the given key comparer. Add and the indexer setter reject null keys or values
/// and entries failing IsValidEntry; Add, Clear and Remove throw NotSupportedException when
/// read-only, and the indexer then replaces the values of existing keys but adds no new key.
/// </summary>
abstract class EqualityComparerBase<T0, T1>
       : IDictionary<T0, T1>
{
    private Boolean ReadOnly;
    private Dictionary<T0, T1> Dictionary;

    protected EqualityComparerBase(Boolean ReadOnly, IEqualityComparer<T0> comparer)
    {
        Dictionary = new Dictionary<T0, T1>(comparer);
        this.ReadOnly = ReadOnly;
    }

    /// <summary>
    /// Fills the inner dictionary directly, so these entries skip the null, read-only and
    /// IsValidEntry checks; a repeated key throws ArgumentException from Dictionary.Add.
    /// </summary>
    protected EqualityComparerBase(Boolean ReadOnly, T0[] keys, T1 value, IEqualityComparer<T0> comparer)
             : this(ReadOnly, comparer)
    {
        foreach (T0 key in keys)
            Dictionary.Add(key, value);
    }

    /// <summary>
    /// The default accepts every pair; an override makes Add and the indexer setter throw
    /// ArgumentException for pairs it rejects.
    /// </summary>
    protected virtual Boolean IsValidEntry(T0 key, T1 value)
    {
        return true;
    }

    public Int32 Count
    {
        get { return Dictionary.Count; }
    }

    public T1 this[T0 key]
    {
        get
        {
            // A missing key throws KeyNotFoundException, as Dictionary does.
            return Dictionary[key];
        }

        set
        {
            // For non-nullable value types the null comparison is always false, so only reference
            // or nullable types can trip it.
            if (key == null || value == null)
                throw new ArgumentNullException();
            // Read-only is checked before validity, so a new key on a read-only map throws
            // NotSupportedException even when IsValidEntry would also reject it.
            if (ReadOnly && !Dictionary.ContainsKey(key))
                throw new NotSupportedException(EmbeddedStrings.GetString(-1351909716));
            if (!IsValidEntry(key, value))
                throw new ArgumentException(EmbeddedStrings.GetString(-1351909791));

            Dictionary[key] = value;
        }
    }

    public ICollection<T0> Keys
    {
        get { return Dictionary.Keys; }
    }

    public ICollection<T1> Values
    {
        get { return Dictionary.Values; }
    }

    Boolean ICollection<KeyValuePair<T0, T1>>.IsReadOnly
    {
        get { return ReadOnly; }
    }

    public void Add(KeyValuePair<T0, T1> item)
    {
        Add(item.Key, item.Value);
    }

    public void Add(T0 key, T1 value)
    {
        if (key == null || value == null)
            throw new ArgumentNullException();
        if (ReadOnly)
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351909716));
        if (!IsValidEntry(key, value))
            throw new ArgumentException(EmbeddedStrings.GetString(-1351909791));

        Dictionary.Add(key, value);
    }

    public void Clear()
    {
        if (ReadOnly)
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351909716));
        Dictionary.Clear();
    }

    public Boolean Contains(KeyValuePair<T0, T1> item)
    {
        if (Dictionary.ContainsKey(item.Key))
        {
            // Values are compared with the stored value's Equals, so a key that is present with a
            // different value gives false.
            if (Dictionary[item.Key].Equals(item.Value))
                return true;
        }
        return false;
    }

    public Boolean ContainsKey(T0 key)
    {
        return Dictionary.ContainsKey(key);
    }

    public void CopyTo(KeyValuePair<T0, T1>[] array, Int32 arrayIndex)
    {
        // Writes in dictionary enumeration order, starting at arrayIndex; an array that is too
        // short throws IndexOutOfRangeException partway through, after the earlier slots are
        // written.
        var Index = arrayIndex;
        foreach (var Item in this)
            array[Index++] = Item;
    }

    public IEnumerator<KeyValuePair<T0, T1>> GetEnumerator()
    {
        return Dictionary.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Dictionary.GetEnumerator();
    }

    public Boolean Remove(T0 key)
    {
        if (ReadOnly)
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351909716));
        return Dictionary.Remove(key);
    }

    Boolean ICollection<KeyValuePair<T0, T1>>.Remove(KeyValuePair<T0, T1> item)
    {
        return Remove(item.Key);
    }

    public Boolean TryGetValue(T0 key, out T1 value)
    {
        return Dictionary.TryGetValue(key, out value);
    }
}
