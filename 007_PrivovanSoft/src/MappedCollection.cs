internal abstract partial class MappedCollection<TKey, TValue> : ListBase<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>, global::System.Collections.IList, global::System.Collections.ICollection, global::System.Collections.IEnumerable, global::System.Collections.Generic.IList<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>, global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>, global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>
{
    private protected MappedCollection(global::System.Func<TreeNodeBase> primary, global::System.Func<TreeNodeBase> secondary)
          : base()
    {
        this.primaryFactory = primary;
        this.secondaryFactory = secondary;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override TreeNodeBase GetOrCreateResult()
    {
        return this.primaryFactory();
    }

    internal override TreeNodeBase GetNativeHandle()
    {
        return this.secondaryFactory();
    }

    /// <summary>
    /// Counting walks every item, so the cost grows with the size of the collection.
    /// </summary>
    private protected override int GetCount()
    {
        return global::System.Linq.Enumerable.Count<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>(this.GetItems());
    }

    public TValue this[TKey key]
    {
        get
        {
            TValue result;
            if (!this.TryGetValue(key, out result))
            {
                result = default(TValue);
            }
            return result;
        }
        set
        {
            // The value is checked before the key, so when both are null the value's error is the
            // one raised.
            if (value == null)
            {
                throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776124));
            }

            if (key == null)
            {
                throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776069));
            }

            // The setter removes any existing entry for the key and then adds the new one, so it
            // replaces or inserts and always bumps the version.
            this.xrFgU(key);
            this.xrFgC(key, value);
            this.dkm += 1;
        }
    }

    private protected override global::System.Collections.Generic.KeyValuePair<TKey, TValue> GetItemAt(int index)
    {
        throw ExceptionFactory.NotSupportedDefault();
    }

    private protected override void SetItemAt(int index, global::System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        throw ExceptionFactory.NotSupportedDefault();
    }

    private protected override void InsertItem(int index, global::System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        // Insertion is allowed only at the end, since the order of the pairs comes from the stored
        // data and cannot be set by the caller.
        if (index != this.Count)
        {
            throw ExceptionFactory.NotSupportedDefault();
        }
        
        this.Add3(item.Key, item.Value);
    }

    private protected override void AppendItem(global::System.Collections.Generic.KeyValuePair<TKey, TValue> item)
    {
        this.Add3(item.Key, item.Value);
    }

    private protected override void RemoveItemAt(int index)
    {
        // The pair is found by position, but removal goes by its key.
        global::System.Collections.Generic.KeyValuePair<TKey, TValue> keyValuePair = base.GetItemAt(index);
        this.xrFgU(keyValuePair.Key);
    }

    /// <summary>
    /// Determines whether the collection contains an element with the specified key.
    /// </summary>
    /// <param name="key">The key to locate in the collection.</param>
    /// <returns>true if the collection contains an element with the key; otherwise, false.</returns>
    /// <exception cref="T:System.ArgumentNullException"> Key is null.</exception>
    public bool ContainsKey(TKey key)
    {
        if (key == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776082));
        }
        
        return global::System.Linq.Enumerable.Any<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>(this.GetItems(), pair => pair.Key.Equals(key));
    }

    /// <summary>
    /// Gets the value that is associated with the specified key.
    /// </summary>
    /// <param name="key">The key to locate in the collection.</param>
    /// <param name="value">When this method returns, contains the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
    /// <returns>true if the collection contains an element with the specified key; otherwise, false.</returns>
    /// <exception cref="T:System.ArgumentNullException"> Key is null.</exception>
    public bool TryGetValue(TKey key, out TValue value)
    {
        if (key == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776091));
        }

        global::System.Collections.Generic.KeyValuePair<TKey, TValue> keyValuePair = global::System.Linq.Enumerable.FirstOrDefault<global::System.Collections.Generic.KeyValuePair<TKey, TValue>>(this.GetItems(), pair => pair.Key.Equals(key));
        // A found pair equal to the default pair counts as absent, so a default key stored with a
        // default value reads as not found.
        if (!keyValuePair.Equals(default(global::System.Collections.Generic.KeyValuePair<TKey, TValue>)))
        {
            value = keyValuePair.Value;
            return true;
        }
        value = default(TValue);
        return false;
    }

    /// <summary>
    /// Adds an element with the provided key and value to the collection.
    /// </summary>
    /// <param name="key">The object to use as the key of the element to add.</param>
    /// <param name="value">The object to use as the value of the element to add.</param>
    /// <exception cref="T:System.ArgumentNullException"> Key is null.</exception>
    public void Add3(TKey key, TValue value)
    {
        if (key == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776040));
        }

        if (value == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776049));
        }

        // Duplicate keys are rejected, so each key appears at most once.
        if (this.ContainsKey(key))
        {
            throw ExceptionFactory.ArgumentUnsupported();
        }

        this.xrFgC(key, value);
        this.dkm += 1;
    }

    /// <summary>
    /// Removes the element with the specified key from the collection.
    /// </summary>
    /// <param name="key">The key of the element to remove.</param>
    /// <returns>true if the element is successfully removed; otherwise, false.</returns>
    /// <exception cref="T:System.ArgumentNullException"> Key is null.</exception>
    public bool Remove3(TKey key)
    {
        if (key == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351776062));
        }

        // The version changes only when something was actually removed, so a failed removal leaves
        // running enumerations valid.
        if (this.xrFgU(key))
        {
            this.dkm += 1;
            return true;
        }

        return false;
    }
}
