/// <summary>
/// A list whose backing node comes from a delegate that is called again on every access, so its
/// count and read-only state follow whatever node the delegate currently returns. A second delegate
/// supplies the secondary node the same way.
/// </summary>
internal abstract class DynamicList<T> : ListBase<T>, System.Collections.Generic.IList<T>, System.Collections.Generic.ICollection<T>, System.Collections.Generic.IEnumerable<T>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
{
    private readonly System.Func<TreeNodeBase> primarySource;

    private readonly System.Func<TreeNodeBase> secondarySource;

    internal override TreeNodeBase GetPrimary()
    {
        return primarySource.Invoke();
    }
    internal override TreeNodeBase GetSecondary()
    {
        return secondarySource.Invoke();
    }
    private protected override bool GetIsReadOnly()
    {
        // With no primary node, the list reports itself as writable.
        TreeNodeBase node = primarySource.Invoke();
        if (node == null)
        {
            return false;
        }
        return node.IsReadOnly;
    }
    private protected override int GetCount()
    {
        // With no primary node, the list reports zero items.
        TreeNodeBase node = primarySource.Invoke();
        if (node == null)
        {
            return 0;
        }
        return node.Count;
    }
    private protected override void RemoveAt2(int index)
    {
        // Removal goes through this object's NodeList2 view rather than the primary node. If no
        // such view exists, an ArgumentOutOfRangeException is thrown; otherwise the list itself
        // checks the index.
        NodeList2 list = ElementExtensions2.AsQhFromOi((OI)this);
        if (list == null)
        {
            throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775803));
        }
        list.RemoveAt(index);
    }
    private protected DynamicList(System.Func<TreeNodeBase> primary, System.Func<TreeNodeBase> secondary)
    {
        primarySource = primary;
        secondarySource = secondary;
    }
}
