using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Keeps an ordered list of container nodes that can be read by index as completion options,
/// enumerated, and serialized by writing each node in list order.
/// </summary>
internal sealed class NodeList4 : Group, IEnumerable<CompletionOption>, ITextSerializer
{
  private readonly List<ContainerNode3> items;

  internal NodeList4()
  {
    this.items = new();
  }

  /// <summary>
  /// This is one shared instance, so anything added through Empty is seen by every caller that uses
  /// it.
  /// </summary>
  internal static readonly NodeList4 Empty = new();

  public ContainerNode3 this[int index]
  {
    get => this.items[index];
    set => this.items[index] = value;
  }

  /// <summary>
  /// Access through Group returns the same element as the typed indexer, so both views use the same
  /// indexes.
  /// </summary>
  CompletionOption Group.this[int index] => this[index];

  public int Count()
  {
    return this.items.Count;
  }

  internal void Add(ContainerNode3 node)
  {
    this.items.Add(node);
  }

  internal void AddRange(NodeList4 other)
  {
    this.items.AddRange(other.items);
  }

  internal void Insert(int index, ContainerNode3 node)
  {
    this.items.Insert(index, node);
  }

  internal void Remove(ContainerNode3 node)
  {
    this.items.Remove(node);
  }

  internal void RemoveAt(int index)
  {
    this.items.RemoveAt(index);
  }

  internal bool Contains(ContainerNode3 node)
  {
    return this.items.Contains(node);
  }

  public void Serialize(TextWriter writer, IElementFormatter formatter)
  {
		int index;
    for (index = 0; index < this.items.Count; index++)
    {
      this.items[index].Serialize(writer, formatter);
    }
  }

  public IEnumerator<CompletionOption> GetEnumerator()
  {
    // The list's own enumerator is returned, so changing the list while enumerating throws, as
    // List<T> does.
    return this.items.GetEnumerator();
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return this.items.GetEnumerator();
  }
}
