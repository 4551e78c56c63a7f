/*
 * Combines style sources into a chain joined by combinators, and matches that chain from right to
 * left against nodes. AppendWith adds a source together with its combinator's expansion and label.
 * A final Append adds the last source and locks the chain, after which both appending methods do
 * nothing. Matches tests the last link against the node itself. MatchesAt then walks the earlier
 * links, expanding from each matched node with the earlier link's Expand and backtracking over the
 * candidates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ChainedSelector : IStyleSource
{
  /// <summary>
  /// Kept in left-to-right order; the Label and Expand of link i describe the step between link i
  /// and link i + 1.
  /// </summary>
  private readonly List<ChainedSelector.ChainLink> links;
  private bool locked;

  public ChainedSelector()
  {
    this.links = new List<ChainedSelector.ChainLink>();
  }

  public QL Specificity
  {
    get
    {
      QL ql = new QL();
      int count = this.links.Count;
      // Adds up each link's specificity with QL's + operator, so an empty chain yields a default
      // QL.
      for (int index = 0; index < count; ++index)
        ql += this.links[index].Node.Specificity;
      return ql;
    }
  }

  public string Text
  {
    get
    {
      // Three links need five parts (node, label, node, label, node); the array has seven slots,
      // and the unused null slots add nothing in string.Concat.
      string[] parts = new string[2 * this.links.Count + 1];
      if (this.links.Count > 0)
      {
        int position = 0;
        int last = this.links.Count - 1;
        for (int index = 0; index < last; ++index)
        {
          parts[position++] = this.links[index].Node.Text;
          parts[position++] = this.links[index].Label;
        }
        parts[position] = this.links[last].Node.Text;
      }
      return string.Concat(parts);
    }
  }

  public int Count()
  {
    return this.links.Count;
  }

  public bool IsLocked()
  {
    return this.locked;
  }

  private void SetLocked(bool value)
  {
    this.locked = value;
  }

  public void Apply(IDataSetter setter)
  {
    // Labels come from every link except the last, so names holds one fewer entry than sources.
    setter.WriteAllWithNames(Enumerable.Select<ChainedSelector.ChainLink, IStyleSource>((IEnumerable<ChainedSelector.ChainLink>) this.links, (Func<ChainedSelector.ChainLink, IStyleSource>) (link => link.Node)), Enumerable.Select<ChainedSelector.ChainLink, string>(Enumerable.Take<ChainedSelector.ChainLink>((IEnumerable<ChainedSelector.ChainLink>) this.links, this.links.Count - 1), (Func<ChainedSelector.ChainLink, string>) (link => link.Label)));
  }

  public bool Matches(IChildNode node, IChildNode scope)
  {
    // The chain needs at least one link; an empty chain makes index -1 and the indexer throws.
    int index = this.links.Count - 1;
    if (this.links[index].Node.Matches(node, scope))
      return index <= 0 || this.MatchesAt(index - 1, node, scope);
    return false;
  }

  public void Append(IStyleSource source)
  {
    if (this.IsLocked())
      return;
    this.links.Add(new ChainedSelector.ChainLink()
    {
      Node = source,
      Expand = (Func<IChildNode, IEnumerable<IChildNode>>) null,
      Label = (string) null
    });
    this.SetLocked(true);
  }

  public void AppendWith(IStyleSource source, L2 combinator)
  {
    if (this.IsLocked())
      return;
    this.links.Add(new ChainedSelector.ChainLink()
    {
      Node = combinator.L2FgZ(source),
      Expand = combinator.Z(),
      Label = combinator.iso()
    });
  }

  private bool MatchesAt(int index, IChildNode node, IChildNode scope)
  {
    // Every candidate is tried rather than only the first match, so a later candidate can still
    // succeed when a deeper link fails.
    foreach (IChildNode candidate in this.links[index].Expand(node))
    {
      if (this.links[index].Node.Matches(candidate, scope))
      {
        if (index == 0 || this.MatchesAt(index - 1, candidate, scope))
          return true;
      }
    }
    return false;
  }

  private struct ChainLink
  {
    public string Label;
    public Func<IChildNode, IEnumerable<IChildNode>> Expand;
    public IStyleSource Node;
  }
}
