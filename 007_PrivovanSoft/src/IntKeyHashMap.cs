/*
 * Maps int keys to int values with separate chaining. Each bucket holds a singly linked list of
 * Entry2 nodes, and a key's own value serves as its hash. The indexer setter, ContainsKey,
 * TryGetValue and Remove all locate a bucket the same way. The setter calls Rehash once count
 * reaches threshold, which grows the table to twice its length plus one. Keys, Clone and
 * Enumerator2 walk the buckets from the last index down to zero. A missing key reads as 0, so
 * callers that must tell absence from a stored zero use TryGetValue or ContainsKey.
 */
using System;
using System.Collections.Generic;

internal sealed partial class IntKeyHashMap
{
    #region Fields

    /// <summary>
    /// Each slot is null or the head of a chain. Within this map the array is replaced only by
    /// Rehash.
    /// </summary>
    private Entry2[] buckets;

    private int count;

    /// <summary>
    /// The entry count at which the next insert of a new key triggers Rehash. It is capacity times
    /// loadFactor, truncated; for example, 101 * 0.75 = 75.75 gives 75.
    /// </summary>
    private int threshold;

    private float loadFactor;
    #endregion Fields
    #region Constructors

    public IntKeyHashMap(int capacity, float loadFactor)
    {
        if (capacity < 0)
        {
            throw new ArgumentException();
        }
        if (loadFactor <= 0f)
        {
            throw new ArgumentException();
        }
        this.loadFactor = loadFactor;
        this.buckets = new Entry2[capacity];
        this.threshold = (int)(capacity * loadFactor);
    }

    public IntKeyHashMap(int capacity) : this(capacity, 0.75f)
    {
    }

    /// <summary>
    /// Defaults to 101 buckets and a load factor of 0.75, so the first Rehash happens once 75
    /// entries exist.
    /// </summary>
    public IntKeyHashMap() : this(101, 0.75f)
    {
    }

    #endregion Constructors

    #region Properties

    public int this[int key]
    {
        get
        {
            // A missing key reads as 0 because TryGetValue sets value to 0 on a miss.
            this.TryGetValue(key, out int value);
            return value;
        }
        set
        {
            Entry2[] table = buckets;
            int hash = key;
            // Masking with int.MaxValue clears the sign bit, so negative keys still give a valid
            // index. For example, key -1 becomes 2147483647, which is 33 modulo 101.
            int index = (int.MaxValue & hash) % table.Length;
            for (var entry = table[index]; entry != null; entry = entry.next)
            {
                // An existing key is updated in place, and count does not change.
                if (entry.hash == hash && entry.key == key)
                {
                    entry.value = value;
                    return;
                }
            }
            // The threshold is checked only when adding a new key. After Rehash the assignment is
            // repeated so the index is recomputed against the larger table, because table and
            // index above still refer to the old one.
            if (this.count >= this.threshold)
            {
                this.Rehash();
                this[key] = value;
                return;
            }
            var added = new Entry2();
            added.hash = hash;
            added.key = key;
            added.value = value;
            // New entries are pushed onto the head of the chain.
            added.next = table[index];
            table[index] = added;
            this.count++;
        }
    }

    #endregion Properties

    #region Public Methods

    public int Count() => this.count;

    public bool IsEmpty() => this.count == 0;

    /// <summary>
    /// Scans every chain, so the cost grows with both the bucket count and the entry count.
    /// </summary>
    public bool ContainsValue(int value)
    {
        Entry2[] table = this.buckets;
        int index = table.Length;
        while (index-- > 0)
        {
            Entry2 entry = table[index];
            while (entry != null)
            {
                if (entry.value == value)
                {
                    return true;
                }
                entry = entry.next;
            }
        }
        return false;
    }

    public bool ContainsKey(int key)
    {
        Entry2[] table = this.buckets;
        int hash = key;
        int index = (int.MaxValue & hash) % table.Length;
        for (var entry = table[index]; entry != null; entry = entry.next)
        {
            if (entry.hash == hash && entry.key == key)
            {
                return true;
            }
        }
        return false;
    }

    private void Rehash()
    {
        int oldLength = this.buckets.Length;
        Entry2[] oldTable = this.buckets;
        // Growth example: 101 buckets become 203, and threshold becomes 152.
        int newLength = oldLength * 2 + 1;
        Entry2[] newTable = new Entry2[newLength];
        this.threshold = (int)(newLength * this.loadFactor);
        this.buckets = newTable;
        int i = oldLength;
        while (i-- > 0)
        {
            Entry2 entry = oldTable[i];
            while (entry != null)
            {
                // Existing Entry2 objects are moved, not copied, and relinked at the head of their
                // new chain, so chain order can reverse. Any Enumerator2 created earlier still
                // holds the old array.
                Entry2 moved = entry;
                entry = entry.next;
                int index = (int.MaxValue & moved.hash) % newLength;
                moved.next = newTable[index];
                newTable[index] = moved;
            }
        }
    }

    /// <summary>
    /// Returns the removed value, or 0 when the key is absent, so a stored 0 and a miss look the
    /// same here.
    /// </summary>
    public int Remove(int key)
    {
        Entry2[] table = this.buckets;
        int hash = key;
        int index = (int.MaxValue & hash) % table.Length;
        var entry = table[index];
        Entry2 previous = null;
        while (entry != null)
        {
            if (entry.hash == hash && entry.key == key)
            {
                if (previous != null)
                {
                    previous.next = entry.next;
                }
                else
                {
                    // Removing the head of a chain points the bucket at the next entry.
                    table[index] = entry.next;
                }
                this.count--;
                return entry.value;
            }
            previous = entry;
            entry = entry.next;
        }
        return 0;
    }

    /// <summary>
    /// Empties every bucket but keeps the current array length, threshold and load factor.
    /// </summary>
    public void Clear()
    {
        var table = this.buckets;
        int index = table.Length;
        while ((index = index - 1) >= 0)
        {
            table[index] = null;
        }
        this.count = 0;
    }

    public IntKeyHashMap Clone()
    {
        // Starts from the default constructor and then overwrites every field, so the clone has
        // the same bucket length and threshold as this map.
        IntKeyHashMap clone = new IntKeyHashMap() { count = this.count, loadFactor = this.loadFactor, threshold = this.threshold, buckets = new Entry2[this.buckets.Length] };
        int index = this.buckets.Length;
        while (index-- > 0)
        {
            // Each chain is copied through CloneEntry, so the clone shares no Entry2 objects with
            // this map and changes to one do not affect the other.
            clone.buckets[index] = ((this.buckets[index] == null) ? null : this.buckets[index].CloneEntry());
        }
        return clone;
    }

    public int[] SortedKeys()
    {
        var keys = this.Keys();
        Array.Sort(keys);
        return keys;
    }

    /// <summary>
    /// Fills an array sized to count by walking buckets from last to first, and each chain from
    /// head to tail. The order follows the table layout, not insertion or key order.
    /// </summary>
    public int[] Keys()
    {
        int[] result = new int[this.count];
        int position = 0;
        int index = this.buckets.Length;
        Entry2 entry = null;
        while (true)
        {
            if (entry == null)
            {
                // When the current chain is used up, this moves down to the next non-empty bucket.
                // Once index passes zero, entry stays null and the array is returned.
                while (index-- > 0)
                {
                    entry = this.buckets[index];
                    if (entry != null)
                    {
                        break;
                    }
                }
            }
            if (entry == null)
            {
                return result;
            }
            Entry2 current = entry;
            entry = current.next;
            result[position++] = current.key;
        }
    }

    public bool TryGetValue(int key, out int value)
    {
        Entry2[] table = this.buckets;
        int hash = key;
        int index = (int.MaxValue & hash) % table.Length;
        for (var entry = table[index]; entry != null; entry = entry.next)
        {
            if (entry.hash == hash && entry.key == key)
            {
                value = entry.value;
                return true;
            }
        }
        value = 0;
        return false;
    }

    /// <summary>
    /// Returns a cursor over the current bucket array; a later Rehash is not seen by it.
    /// </summary>
    public Enumerator2 GetEnumerator2() => new Enumerator2(this.buckets);

    /// <summary>
    /// Lazily yields each entry through an Enumerator2, in the same bucket order as Keys.
    /// </summary>
    public IEnumerable<Entry2> GetEntries()
    {
        Enumerator2 enumerator = new Enumerator2(buckets);
        while (enumerator.MoveNext())
        {
            yield return enumerator.NextEntry();
        }
    }

    #endregion Public Methods
    /// <summary>
    /// A cursor over a bucket array, starting from its last slot. MoveNext only positions on an
    /// entry and does not consume it, so calling it twice without NextEntry reports the same entry.
    /// NextEntry returns the entry and steps along its chain.
    /// </summary>
    public sealed class Enumerator2
    {
        private int index;

        private Entry2[] buckets;

        private Entry2 nextEntry;

        internal Enumerator2(Entry2[] buckets)
        {
            this.buckets = buckets;
            this.index = buckets.Length;
        }

        public bool MoveNext()
        {
            if (this.nextEntry != null)
            {
                return true;
            }
            while (this.index-- > 0)
            {
                if ((this.nextEntry = this.buckets[this.index]) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public Entry2 NextEntry()
        {
            if (this.nextEntry == null)
            {
                while (this.index-- > 0)
                {
                    this.nextEntry = this.buckets[this.index];
                    if (this.nextEntry != null)
                    {
                        break;
                    }
                }
            }
            if (this.nextEntry != null)
            {
                var current = this.nextEntry;
                this.nextEntry = current.next;
                return current;
            }
            // Thrown when NextEntry is called after every bucket has been used up.
            throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// A chain node that stores the hash next to the key. Since the hash is the key itself, both
    /// compare equal for a match.
    /// </summary>
    public sealed class Entry2
    {
        internal int hash;

        internal int key;

        internal int value;

        internal Entry2 next;
        #region Public Methods

        public int Key() => this.key;

        public int Value() => this.value;

        /// <summary>
        /// Copies this node and, recursively, every node after it in the chain.
        /// </summary>
        protected internal Entry2 CloneEntry()
        {
            var entry = new Entry2();
            entry.hash = this.hash;
            entry.key = this.key;
            entry.value = this.value;
            entry.next = ((this.next == null) ? null : this.next.CloneEntry());
            return entry;
        }
        #endregion Public Methods
    }
}
