#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591

/// <summary>
/// Reads the underlying containers through delegates on every call, so the list follows whichever
/// container they return at that moment.
/// </summary>
internal abstract class ManagedList<T> : ItemList<T>, IList, ICollection, IEnumerable, IList<T>, ICollection<T>, IEnumerable<T>
{
  private readonly Func<IPdfContainer> getList;
  private readonly Func<IPdfContainer> getSecondaryList;

  private protected ManagedList(Func<IPdfContainer> getList, Func<IPdfContainer> getSecondaryList)
  {
    this.getList = getList;
    this.getSecondaryList = getSecondaryList;
  }

  internal override IPdfContainer GetList()
  {
    return this.getList();
  }

  internal override IPdfContainer GetSecondaryList()
  {
    return this.getSecondaryList();
  }

  /// <summary>
  /// A null primary container reads as writable and, in GetCount, as empty.
  /// </summary>
  private protected override bool CheckReadOnly()
  {
    IPdfContainer list = this.getList();
    return list != null && list.IsReadOnly;
  }

  private protected override int GetCount()
  {
    IPdfContainer list = this.getList();
    if (list == null)
      return 0;
    return list.Count;
  }

  /// <summary>
  /// Removal goes through PdfConverter's element list, not the delegate; if there is none, it
  /// throws ArgumentOutOfRangeException whatever the index.
  /// </summary>
  private protected override void RemoveItemAt(int index)
  {
    ElementList items = PdfConverter.GetElementList((ItemListBase) this);
    if (items == null)
      throw new ArgumentOutOfRangeException(ResourceStrings.Get(1309178816));
    items.RemoveAt(index);
  }
}
