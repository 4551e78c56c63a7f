/*
 * Subclasses supply the read-only flag, an optional key comparer and, optionally, a starting key
 * set that all share one value, and override ValidateKeyValue to veto pairs. Add and the indexer
 * setter run the same checks in the same order (nulls, then read-only, then validation) before
 * touching the inner dictionary; reads and enumeration pass straight through.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Dictionary wrapper that rejects null keys and values, lets subclasses veto pairs, and blocks
    /// changes to its keys when read-only.
    /// </summary>
    internal abstract class DictionaryBase<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private bool isReadOnly;
        private Dictionary<TKey, TValue> innerDictionary;

        protected DictionaryBase(bool isReadOnly, IEqualityComparer<TKey> comparer = null)
        {
            // A null comparer makes Dictionary use the default equality comparer for TKey.
            this.innerDictionary = new Dictionary<TKey, TValue>(comparer);
            this.isReadOnly = isReadOnly;
        }

        protected DictionaryBase(bool isReadOnly, TKey[] keys, TValue value, IEqualityComparer<TKey> comparer = null)
            : this(isReadOnly, comparer)
        {
            // Seeding bypasses the null, read-only and validation checks, which is how a read-only
            // instance gets its fixed keys; a repeated key throws ArgumentException from
            // Dictionary.Add.
            foreach (var key in keys)
                innerDictionary.Add(key, value);
        }

        /// <summary>
        /// Returning false makes Add and the indexer setter throw ArgumentException; the base
        /// accepts every pair.
        /// </summary>
        protected virtual bool ValidateKeyValue(TKey key, TValue value)
        {
            return true;
        }

        #region IDictionary<TKey,TValue> Members

        public void Add(TKey key, TValue value)
        {
            if (key == null || value == null) throw new ArgumentNullException();
            // Null is checked before read-only, so a null key on a read-only dictionary reports
            // ArgumentNullException.
            if (this.isReadOnly) throw new NotSupportedException("This dictionary is read only.");
            if (!this.ValidateKeyValue(key, value)) throw new ArgumentException("Invalid combination of key and value.");
            innerDictionary.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            return innerDictionary.ContainsKey(key);
        }

        public ICollection<TKey> Keys
        {
            get { return innerDictionary.Keys; }
        }

        public bool Remove(TKey key)
        {
            // Throws on a read-only dictionary even when the key is absent.
            if (this.isReadOnly) throw new NotSupportedException("This dictionary is read only.");
            return innerDictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return innerDictionary.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get { return innerDictionary.Values; }
        }

        public TValue this[TKey key]
        {
            get
            {
                // Throws KeyNotFoundException for a missing key, like Dictionary.
                return innerDictionary[key];
            }
            // A read-only dictionary keeps its key set, but the values of its keys can still be
            // replaced through the indexer (the built-in properties are set this way).
            set
            {
                if (key == null || value == null) throw new ArgumentNullException();
                if (this.isReadOnly && !innerDictionary.ContainsKey(key)) throw new NotSupportedException("This dictionary is read only.");
                if (!this.ValidateKeyValue(key, value)) throw new ArgumentException("Invalid combination of key and value.");
                innerDictionary[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            if (this.isReadOnly) throw new NotSupportedException("This dictionary is read only.");
            innerDictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            if (innerDictionary.ContainsKey(item.Key))
            {
                // Compares the stored value with Equals, so value types and overrides of Equals
                // decide the match.
                if (innerDictionary[item.Key].Equals(item.Value))
                    return true;
            }

            return false;
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            int i = arrayIndex;
            // No bounds check: pairs go to array[arrayIndex] onward, and a short array throws
            // IndexOutOfRangeException after the pairs that fit are written.
            foreach (var kvp in this)
                array[i++] = kvp;
        }

        public int Count
        {
            get { return innerDictionary.Count; }
        }

        bool ICollection<KeyValuePair<TKey,TValue>>.IsReadOnly
        {
            get { return this.isReadOnly; }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes by key alone; the pair's value is not compared, so a pair with a different
            // value still removes the entry.
            return this.Remove(item.Key);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return innerDictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return innerDictionary.GetEnumerator();
        }

        #endregion
    }
}
