/*
 * Presents, as a live HTML-style collection, the nodes under a root whose StFgZ() is the owner
 * object itself. It leaves out input elements whose M matches EntryKind.H under StringUtil.Z. The
 * filter query is stored unevaluated, so Count, the indexer and name lookup each re-run it against
 * the current tree. The explicit interface members forward to the public ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class FilteredView : ViewBase, IHtmlCollection<StyledNode>, IEnumerable<StyledNode>
{
    private readonly IEnumerable<Node> _items;

    public FilteredView(IMeasurable owner, IMeasurable root = null)
    {
        // Get the container.
        if (root == null)
        {
            // When no root is given, the search starts from the owner's y.k.
            root = ((CompletionOption)owner).y.k;
        }

        _items = ExtensionHelpers.FilterChildren<Node>((CompletionOption)root, true, null)
            .Where(node => IsVisibleChild(node, owner));
    }

    public int Count
    {
        get
        {
            return _items.Count();
        }
    }

    public Node this[int index]
    {
        get
        {
            // Each index lookup re-filters from the start, so the cost grows with the position
            // requested.
            return CollectionExtensions.ElementAt<Node>(_items, index);
        }
    }

    public Node FindByName(string name)
    {
        return ExtensionHelpers.FirstByName<Node>(_items, name);
    }

    public IEnumerator<Node> Enumerate()
    {
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    StyledNode IHtmlCollection<StyledNode>.this[int index]
    {
        get
        {
            return this[index];
        }
    }

    StyledNode IHtmlCollection<StyledNode>.NamedItem(string name)
    {
        return FindByName(name);
    }

    IEnumerator<StyledNode> IEnumerable<StyledNode>.GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    /// <summary>
    /// The owner match uses reference equality, so a node whose StFgZ() is merely equal to the
    /// owner does not count. Nodes that are not IInputElement pass as soon as the owner matches.
    /// </summary>
    private static bool IsVisibleChild(Node node, IMeasurable owner)
    {
        // Is direct child.
        if (ReferenceEquals(node.StFgZ(), owner))
        {
            IInputElement input = node as IInputElement;

            if (input == null || !StringUtil.Z(input.M, EntryKind.H))
            {
                return true;
            }
        }

        return false;
    }
}
