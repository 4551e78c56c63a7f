/*
 * Holds an owner's XPathNodeWrapper children in order and keeps each child's sibling links
 * matching that order. The links are flq for the following item, fly for the preceding item and
 * flx for the owner. Insert, AppendItem, PrependItem, ReplaceAt and RemoveAt rewire the affected
 * neighbours and clear the links of any item that leaves. Add and the int indexer's setter only
 * change the list and leave links untouched. The search methods and the Enumerate methods walk the
 * children through members the items themselves provide.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class NodeList : IList<XPathNodeWrapper>, ICollection<XPathNodeWrapper>, IEnumerable<XPathNodeWrapper>, IEnumerable
{
  private readonly XPathNodeWrapper owner;

  private readonly List<XPathNodeWrapper> items;

  /// <summary>
  /// Finds the position by reference through IndexOfItem, and throws ArgumentOutOfRangeException
  /// instead of returning -1 when the node is absent.
  /// </summary>
  public int this[XPathNodeWrapper node]
  {
    get
    {
      int position = IndexOfItem(node);
      if (position == -1)
      {
        throw new ArgumentOutOfRangeException(Messages.qaa(201810959), string.Concat(Messages.qaa(201810944), node.fmg(false).fmn(), Messages.qaa(201810967)));
      }
      return position;
    }
  }

  public NodeList(XPathNodeWrapper owner)
  {
    items = new List<XPathNodeWrapper>();
    this.owner = owner;
  }

  public XPathNodeWrapper FindByName(string name)
  {
    // The name is lowercased first, and each item's Equals is then called with the string. The
    // first match is returned, or null if none matches.
    name = name.ToLower();
    for (int i = 0; i < items.Count; i++)
    {
      if (items[i].Equals(name))
      {
        return items[i];
      }
    }
    return null;
  }

  public int Count => items.Count;

  public bool IsReadOnly => false;

  public XPathNodeWrapper this[int index]
  {
    get
    {
      return items[index];
    }
    set
    {
      items[index] = value;
    }
  }

  public void Add(XPathNodeWrapper node)
  {
    items.Add(node);
  }

  public void Clear()
  {
    // Before the list is emptied, fmh, fmg and fmi are called with null on each item.
    foreach (XPathNodeWrapper item in items)
    {
      item.fmh(null);
      item.fmg(null);
      item.fmi(null);
    }
    items.Clear();
  }

  public bool Contains(XPathNodeWrapper node)
  {
    return items.Contains(node);
  }

  public void CopyTo(XPathNodeWrapper[] array, int arrayIndex)
  {
    items.CopyTo(array, arrayIndex);
  }

  IEnumerator<XPathNodeWrapper> IEnumerable<XPathNodeWrapper>.GetEnumerator()
  {
    return items.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return items.GetEnumerator();
  }

  public int IndexOf(XPathNodeWrapper node)
  {
    return items.IndexOf(node);
  }

  public void Insert(int index, XPathNodeWrapper node)
  {
    // Example: with the list [A, C], Insert(1, B) gives A.flq = B, C.fly = B, B.fly = A, B.flq = C
    // and B.flx = owner. When index equals Count, next stays null and the node becomes the tail.
    XPathNodeWrapper next = null;
    XPathNodeWrapper previous = null;
    if (index > 0)
    {
      previous = items[index - 1];
    }
    if (index < items.Count)
    {
      next = items[index];
    }
    items.Insert(index, node);
    if (previous != null)
    {
      if (node == previous)
      {
        // This throws when the same instance would sit next to itself. The list already holds the
        // node at this point, because items.Insert has run.
        throw new InvalidProgramException(Messages.qaa(201811023));
      }
      previous.flq = node;
    }
    if (next != null)
    {
      next.fly = node;
    }
    node.fly = previous;
    if (next == node)
    {
      throw new InvalidProgramException(Messages.qaa(201811023));
    }
    node.flq = next;
    node.flx = owner;
  }

  public bool Remove(XPathNodeWrapper node)
  {
    // List.IndexOf matches through Equals, whereas IndexOfItem uses ==.
    int index = items.IndexOf(node);
    if (index < 0)
    {
      return false;
    }
    RemoveAt(index);
    return true;
  }

  public void RemoveAt(int index)
  {
    XPathNodeWrapper next = null;
    XPathNodeWrapper previous = null;
    // Example: in [A, B, C], RemoveAt(1) sets A.flq = C and C.fly = A, then clears all three links
    // of B.
    XPathNodeWrapper removed = items[index];
    if (index > 0)
    {
      previous = items[index - 1];
    }
    if (index < items.Count - 1)
    {
      next = items[index + 1];
    }
    items.RemoveAt(index);
    if (previous != null)
    {
      if (next == previous)
      {
        throw new InvalidProgramException(Messages.qaa(201811023));
      }
      previous.flq = next;
    }
    if (next != null)
    {
      next.fly = previous;
    }
    removed.fly = null;
    removed.flq = null;
    removed.flx = null;
  }

  public static XPathNodeWrapper SearchTree(NodeList list, string text)
  {
    foreach (XPathNodeWrapper item in (IEnumerable<XPathNodeWrapper>)list)
    {
      // A depth-first, pre-order search: an item's adrl() is lowercased but text is not, so text
      // must already be lowercase to match. The search descends into adqs() only when fmi() is
      // true, and returns the first hit.
      if (item.adrl().ToLower().Contains(text))
      {
        return item;
      }
      if (item.fmi())
      {
        XPathNodeWrapper found = SearchTree(item.adqs(), text);
        if (found != null)
        {
          return found;
        }
      }
    }
    return null;
  }

  public void AppendItem(XPathNodeWrapper node)
  {
    // Links the node after the current tail, so it differs from Add, which appends without setting
    // links.
    XPathNodeWrapper last = null;
    if (items.Count > 0)
    {
      last = items[items.Count - 1];
    }
    items.Add(node);
    node.fly = last;
    node.flq = null;
    node.flx = owner;
    if (last != null)
    {
      if (last == node)
      {
        throw new InvalidProgramException(Messages.qaa(201811023));
      }
      last.flq = node;
    }
  }

  public XPathNodeWrapper FindFirstMatch(string text)
  {
    return SearchTree(this, text);
  }

  public int IndexOfItem(XPathNodeWrapper node)
  {
    for (int i = 0; i < items.Count; i++)
    {
      if (node == items[i])
      {
        return i;
      }
    }
    return -1;
  }

  public void PrependItem(XPathNodeWrapper node)
  {
    XPathNodeWrapper first = null;
    if (items.Count > 0)
    {
      first = items[0];
    }
    // The node becomes the head: fly is null, flq is the old first item, and the old first item's
    // fly points back at it.
    items.Insert(0, node);
    if (node == first)
    {
      throw new InvalidProgramException(Messages.qaa(201811023));
    }
    node.flq = first;
    node.fly = null;
    node.flx = owner;
    if (first != null)
    {
      first.fly = node;
    }
  }

  public bool RemoveItemAt(int index)
  {
    RemoveAt(index);
    return true;
  }

  public void ReplaceAt(int index, XPathNodeWrapper node)
  {
    XPathNodeWrapper next = null;
    XPathNodeWrapper previous = null;
    // The new node takes over both neighbours' links before the replaced item's links are cleared.
    // Neighbours are taken from the positions on either side of index.
    XPathNodeWrapper replaced = items[index];
    if (index > 0)
    {
      previous = items[index - 1];
    }
    if (index < items.Count - 1)
    {
      next = items[index + 1];
    }
    items[index] = node;
    if (previous != null)
    {
      if (node == previous)
      {
        throw new InvalidProgramException(Messages.qaa(201811023));
      }
      previous.flq = node;
    }
    if (next != null)
    {
      next.fly = node;
    }
    node.fly = previous;
    if (next == node)
    {
      throw new InvalidProgramException(Messages.qaa(201811023));
    }
    node.flq = next;
    node.flx = owner;
    replaced.fly = null;
    replaced.flq = null;
    replaced.flx = null;
  }

  /// <summary>
  /// Iterators run lazily, so changing the list while one is being enumerated makes the List
  /// enumerator throw InvalidOperationException.
  /// </summary>
  public IEnumerable<XPathNodeWrapper> EnumerateAll()
  {
    foreach (XPathNodeWrapper item in items)
    {
      foreach (XPathNodeWrapper child in item.adry())
      {
        yield return child;
      }
    }
  }

  public IEnumerable<XPathNodeWrapper> EnumerateByName(string name)
  {
    foreach (XPathNodeWrapper item in items)
    {
      foreach (XPathNodeWrapper child in item.adru(name))
      {
        yield return child;
      }
    }
  }

  public IEnumerable<XPathNodeWrapper> EnumerateNested()
  {
    foreach (XPathNodeWrapper item in items)
    {
      foreach (XPathNodeWrapper child in (IEnumerable<XPathNodeWrapper>)item.adqs())
      {
        yield return child;
      }
    }
  }

  public IEnumerable<XPathNodeWrapper> EnumerateNestedByName(string name)
  {
    // Yields, item by item in list order, whatever each item's adsh(name) returns.
    foreach (XPathNodeWrapper item in items)
    {
      foreach (XPathNodeWrapper child in item.adsh(name))
      {
        yield return child;
      }
    }
  }

  public IEnumerable<XPathNodeWrapper> EnumerateRecursive()
  {
    // Yields each item's adqs() children in list order, one level below this list.
    foreach (XPathNodeWrapper item in items)
    {
      foreach (XPathNodeWrapper child in (IEnumerable<XPathNodeWrapper>)item.adqs())
      {
        yield return child;
      }
    }
  }
}
