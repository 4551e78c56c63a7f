/*
 * An abstract list base that builds the generic and non-generic IList contracts on a few storage
 * hooks. Positional reads walk EnumerateItems one item at a time. Writes go through InsertItem and
 * RemoveItemAt. Count comes from GetStorage(). Add, Insert and the indexer setter then increment
 * the inherited version counter, so each such call records one change.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract class ListBase<T0> : CollectionBase, IList, ICollection, IEnumerable, IList<T0>, ICollection<T0>, IEnumerable<T0>
{
    #region System.Collections.IList
    private protected ListBase() { }
    /// <summary>
    /// The setter casts the boxed value to T0, so a value of another type fails at the cast before
    /// the list is touched.
    /// </summary>
    object IList.this[int index] { get { return GetElementAt(index); } set { SetElementAt(index, (T0)value); } }

    /// <summary>
    /// Counts index down while enumerating, so index 2 returns the third item. A negative index, or
    /// one past the end, falls through to ArgumentOutOfRangeException. Each lookup costs time in
    /// proportion to the index.
    /// </summary>
    private protected virtual T0 GetElementAt(int index)
    {
        if (index >= 0)
        {
            foreach (T0 member in EnumerateItems())
            {
                if (index-- == 0)
                {
                    return member;
                }
            }
        }
        throw new System.ArgumentOutOfRangeException(Messages.Get(-835443105));
    }

    /// <summary>
    /// Null is rejected before any change. Replacement is a removal followed by an insertion at the
    /// same position, with one version increment for the pair.
    /// </summary>
    private protected virtual void SetElementAt(int index, T0 value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(Messages.Get(-835443128));
        }
        RemoveItemAt(index);
        InsertItem(index, value);
        version++;
    }
    #endregion

    #region System.Collections.Generic.IList<T>
    public T0 this[int index] { get { return GetElementAt(index); } set { SetElementAt(index, value); } }

    bool ICollection<T0>.IsReadOnly { get { return GetIsReadOnly(); } }
    #endregion

    #region Abstract class ListBase<T0>

    private protected override int GetCount() { return GetStorage().Count; }
    /// <summary>
    /// Inserting at Count places the item at the end.
    /// </summary>
    private protected virtual void AppendItem(T0 item) { InsertItem(Count, item); }
    #endregion

    #region Implementation of System.Collections.IList
    void IList.Insert(int index, object value) { Insert(index, (T0)value); }
    #endregion

    #region Implementation of System.Collections.Generic.IList<T>
    public void Add(T0 item) { AppendItem(item); version++; }
    public void Insert(int index, T0 item) { InsertItem(index, item); version++; }
    /// <summary>
    /// Contains, IndexOf and Remove all rely on the non-generic IList.IndexOf, where -1 means not
    /// found.
    /// </summary>
    public bool Contains(T0 item) { return ((IList)this).IndexOf(item) != -1; }
    public void CopyTo(T0[] array, int index) { ((ICollection)this).CopyTo(array, index); }
    public IEnumerator<T0> GetEnumerator() { return EnumerateItems().GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return EnumerateItems().GetEnumerator(); }
    public int IndexOf(T0 item) { return ((IList)this).IndexOf(item); }

    /// <summary>
    /// Only the first match is removed. A missing item leaves the list unchanged and returns false.
    /// </summary>
    public bool Remove(T0 item)
    {
        var index = ((IList)this).IndexOf(item);
        if (index > -1)
        {
            RemoveAt(index);
            return true;
        }
        return false;
    }
    #endregion
}
