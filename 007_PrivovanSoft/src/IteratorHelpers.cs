/*
 * Extension methods that filter and navigate sequences of IMeasurable nodes. Position helpers wrap
 * LINQ Skip and Take, or alternate items with a toggle. Selection methods take either an IRule
 * selector or a name, which ParseSelector turns into a rule. They then pair it with an axis lambda
 * that maps each node to its related nodes, and pass both to one of two private ExpandSelection
 * overloads. The overload taking a sequence-valued axis builds an ExpandIterator; the one taking a
 * single-node axis builds a ChainWhereIterator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static partial class IteratorHelpers
{
  /// <summary>
  /// Skip(index).FirstOrDefault gives default(T) when index is at or past the end, and a negative
  /// index skips nothing, so it returns the first item.
  /// </summary>
  public static T ElementAtIndex<T>(this IEnumerable<T> source, int index) where T : IMeasurable
  {
    if (source == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035010));
    return ((IEnumerable<T>) ((IEnumerable<T>) source).Skip<T>(index)).FirstOrDefault<T>();
  }

  /// <summary>
  /// Skips index + 1 items, so index 0 drops one item and index -1 returns the whole sequence.
  /// </summary>
  public static IEnumerable<T> SkipPastIndex<T>(this IEnumerable<T> source, int index) where T : IMeasurable
  {
    if (source == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035019));
    return ((IEnumerable<T>) source).Skip<T>(index + 1);
  }

  public static IEnumerable<T> TakeFirst<T>(this IEnumerable<T> source, int count) where T : IMeasurable
  {
    if (source == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035032));
    return ((IEnumerable<T>) source).Take<T>(count);
  }

  /// <summary>
  /// Yields the items at zero-based positions 0, 2, 4 and so on. Because this is an iterator
  /// method, the null check runs only when enumeration starts, not at the call.
  /// </summary>
  public static IEnumerable<T> OddPositions<T>(this IEnumerable<T> source) where T : IMeasurable
  {
    if (source == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035057));
    bool take = true;
    foreach (T item in source)
    {
      if (take)
        yield return item;
      take = !take;
    }
  }

  /// <summary>
  /// Same toggle as OddPositions but starting false, so it yields zero-based positions 1, 3, 5 and
  /// so on. For example, [a, b, c] gives [b].
  /// </summary>
  public static IEnumerable<T> EvenPositions<T>(this IEnumerable<T> source) where T : IMeasurable
  {
    if (source == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1352035057));
    bool take = false;
    foreach (T item in source)
    {
      if (take)
        yield return item;
      take = !take;
    }
  }

  public static IEnumerable<T> FilterByName<T>(this IEnumerable<T> source, string name) where T : IMeasurable => IteratorHelpers.FilterByKey<T>(source, name, true);

  public static IEnumerable<T> ExcludeByName<T>(this IEnumerable<T> source, string name) where T : IMeasurable => IteratorHelpers.FilterByKey<T>(source, name, false);

  /// <summary>
  /// The axis casts each node to IParentNode, so a node of another type throws InvalidCastException
  /// when the axis is applied to it.
  /// </summary>
  public static IEnumerable<IMeasurable> FindChildrenByName(this IEnumerable<IMeasurable> nodes, string name)
  {
    return IteratorHelpers.ExpandSelectionByName(nodes, new Func<IMeasurable, IEnumerable<IMeasurable>>(node => ((IParentNode) node).Z), name);
  }

  /// <summary>
  /// The axis takes b.C from a CompletionOption node. OfType keeps only its IMeasurable entries,
  /// and AppendNode adds the node itself after them.
  /// </summary>
  public static IEnumerable<IMeasurable> FindDescendantsByName(this IEnumerable<IMeasurable> nodes, string name)
  {
    return IteratorHelpers.ExpandSelectionByName(nodes, new Func<IMeasurable, IEnumerable<IMeasurable>>(node => IteratorHelpers.AppendNode(((IEnumerable) ((CompletionOption) node).b.C).OfType<IMeasurable>(), node)), name);
  }

  /// <summary>
  /// Single-node axis: each node maps to its U member through the chaining iterator.
  /// </summary>
  public static IEnumerable<IMeasurable> SelectValuesByName(this IEnumerable<IMeasurable> nodes, string name)
  {
    return IteratorHelpers.ExpandSelectionByName(nodes, new Func<IMeasurable, IMeasurable>(node => ((CompletionOption) node).U), name);
  }

  /// <summary>
  /// Both SelectLinked variants cast each node to IAnchor and follow its Z member.
  /// </summary>
  public static IEnumerable<IMeasurable> SelectLinkedByName(this IEnumerable<IMeasurable> nodes, string name)
  {
    return IteratorHelpers.ExpandSelectionByName(nodes, new Func<IMeasurable, IMeasurable>(node => ((IAnchor) node).Z), name);
  }

  /// <summary>
  /// Both SelectRange variants cast each node to IAnchor and follow its u member.
  /// </summary>
  public static IEnumerable<IMeasurable> SelectRangeByName(this IEnumerable<IMeasurable> nodes, string name)
  {
    return IteratorHelpers.ExpandSelectionByName(nodes, new Func<IMeasurable, IMeasurable>(node => ((IAnchor) node).u), name);
  }

  public static IEnumerable<T> FilterBySelectorIncluded<T>(this IEnumerable<T> source, IRule selector) where T : IMeasurable => IteratorHelpers.FilterBySelector<T>(source, selector, true);

  public static IEnumerable<T> FilterBySelectorExcluded<T>(this IEnumerable<T> source, IRule selector) where T : IMeasurable => IteratorHelpers.FilterBySelector<T>(source, selector, false);

  public static IEnumerable<IMeasurable> FindChildrenBySelector(this IEnumerable<IMeasurable> nodes, IRule selector)
  {
    return IteratorHelpers.ExpandSelection(nodes, new Func<IMeasurable, IEnumerable<IMeasurable>>(node => ((IParentNode) node).Z), selector);
  }

  public static IEnumerable<IMeasurable> FindDescendantsBySelector(this IEnumerable<IMeasurable> nodes, IRule selector)
  {
    return IteratorHelpers.ExpandSelection(nodes, new Func<IMeasurable, IEnumerable<IMeasurable>>(node => IteratorHelpers.AppendNode(((IEnumerable) ((CompletionOption) node).b.C).OfType<IMeasurable>(), node)), selector);
  }

  public static IEnumerable<IMeasurable> SelectValuesBySelector(this IEnumerable<IMeasurable> nodes, IRule selector)
  {
    return IteratorHelpers.ExpandSelection(nodes, new Func<IMeasurable, IMeasurable>(node => ((CompletionOption) node).U), selector);
  }

  public static IEnumerable<IMeasurable> SelectLinkedBySelector(this IEnumerable<IMeasurable> nodes, IRule selector)
  {
    return IteratorHelpers.ExpandSelection(nodes, new Func<IMeasurable, IMeasurable>(node => ((IAnchor) node).Z), selector);
  }

  public static IEnumerable<IMeasurable> SelectRangeBySelector(this IEnumerable<IMeasurable> nodes, IRule selector)
  {
    return IteratorHelpers.ExpandSelection(nodes, new Func<IMeasurable, IMeasurable>(node => ((IAnchor) node).u), selector);
  }

  /// <summary>
  /// Returns a lazily populated ExpandIterator; no work happens until the result is enumerated.
  /// </summary>
  private static IEnumerable<IMeasurable> ExpandSelection(this IEnumerable<IMeasurable> nodes, Func<IMeasurable, IEnumerable<IMeasurable>> axis, IRule selector)
  {
    return new IteratorHelpers.ExpandIterator(-2)
    {
      Source = nodes,
      Axis = axis,
      Selector = selector
    };
  }

  /// <summary>
  /// Parses the name once, against the whole node sequence, before the iterator is built. Parsing
  /// therefore happens at the call, not during enumeration.
  /// </summary>
  private static IEnumerable<IMeasurable> ExpandSelectionByName(this IEnumerable<IMeasurable> nodes, Func<IMeasurable, IEnumerable<IMeasurable>> axis, string name)
  {
    IRule selector = IteratorHelpers.ParseSelector<IMeasurable>(nodes, name);
    return IteratorHelpers.ExpandSelection(nodes, axis, selector);
  }

  private static IEnumerable<IMeasurable> ExpandSelection(this IEnumerable<IMeasurable> nodes, Func<IMeasurable, IMeasurable> axis, IRule selector)
  {
    return new IteratorHelpers.ChainWhereIterator(-2)
    {
      Source = nodes,
      Axis = axis,
      Selector = selector
    };
  }

  private static IEnumerable<IMeasurable> ExpandSelectionByName(this IEnumerable<IMeasurable> nodes, Func<IMeasurable, IMeasurable> axis, string name)
  {
    IRule selector = IteratorHelpers.ParseSelector<IMeasurable>(nodes, name);
    return IteratorHelpers.ExpandSelection(nodes, axis, selector);
  }

  /// <summary>
  /// Wraps nodes so that the given node follows the existing items. FindDescendants uses this to
  /// add the starting node to its axis.
  /// </summary>
  private static IEnumerable<IMeasurable> AppendNode(this IEnumerable<IMeasurable> nodes, IMeasurable node)
  {
    return new IteratorHelpers.AppendIterator(-2)
    {
      Source = nodes,
      Node = node
    };
  }

  /// <summary>
  /// Keeps items whose rule result equals match, so one routine serves both the include and the
  /// exclude variants. A null selector is replaced by AlwaysMatchRule.Z before any item is tested.
  /// </summary>
  private static IEnumerable<T> FilterBySelector<T>(this IEnumerable<T> source, IRule selector, bool match) where T : IMeasurable
  {
    if (selector == null)
      selector = AlwaysMatchRule.Z;
    foreach (T item in source)
    {
      if (ChainHelper.Z(selector, (IMeasurable) item) == match)
        yield return item;
    }
  }

  /// <summary>
  /// Shared by FilterByName (include true) and ExcludeByName (include false).
  /// </summary>
  private static IEnumerable<T> FilterByKey<T>(this IEnumerable<T> source, string key, bool include) where T : IMeasurable
  {
    IRule selector = IteratorHelpers.ParseSelector<T>(source, key);
    return IteratorHelpers.FilterBySelector<T>(source, selector, include);
  }
}
