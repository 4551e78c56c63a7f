/*
 * Treats a chain of cr nodes held in dictionaries as an editable list. The owner dictionary,
 * obtained from the ownerFinder delegate, points at the first node through Symbol.PT and at the
 * last through Symbol.u0. Each node points back at the owner through Symbol.My and at its
 * neighbours through Symbol.Fy (toward the start) and Symbol.Y2 (toward the end), and a forward
 * walk follows mfu(). Every insert and detach rewrites these links and then calls mfx() on the
 * owner. Positional operations walk the chain from the start, and a walk throws if dkm changes
 * while it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

[ComVisible(false)]
internal sealed class NodeList : ListBase<cr>, IList, ICollection, IEnumerable, IList<cr>, ICollection<cr>, IEnumerable<cr>
{
    /// <summary>
    /// Returns the owner node or null; it is called afresh on every operation rather than cached.
    /// </summary>
    private Func<cr> ownerFinder;
    /// <summary>
    /// Used only by Prepend and Append, to create an owner when ownerFinder gives null.
    /// </summary>
    private Func<cr> ownerCreator;
    /// <summary>
    /// Called by Detach when the node has no neighbour on either side (both C() and mfu() give
    /// null); Detach leaves the owner's Symbol.PT and Symbol.u0 entries untouched in that case.
    /// </summary>
    private Action emptiedHandler;

    internal NodeList(Func<cr> getFirst, Func<cr> getLast, Action onLastRemoved)
    {
        ownerFinder = getFirst;
        ownerCreator = getLast;
        emptiedHandler = onLastRemoved;
    }

    [SpecialName]
    internal override TreeNodeBase Owner()
    {
        // With no owner there is no list, so FirstNode and LastNode then give null.
        var root = ownerFinder();
        if (root == null)
        {
            return null;
        }

        return ElementExtensions2.AsYhElement(root);
    }

    /// <summary>
    /// Returns ownerFinder's current result and never creates an owner.
    /// </summary>
    internal cr CreateHead()
        => ownerFinder();

    /// <summary>
    /// Count walks the whole chain on each call.
    /// </summary>
    private protected override int GetCount()
        => GetNodes().Count();

    private protected override bool IsFixedSize()
        => false;

    /// <summary>
    /// Null when there is no owner dictionary or its Symbol.PT entry is not a dictionary; LastNode
    /// does the same with Symbol.u0.
    /// </summary>
    public cr FirstNode()
        => Owner() is HashDictionary dictionary && DictionaryChain.GetResolvedValue(dictionary, Symbol.PT, true, [ValueKind.Dictionary]) is HashDictionary containingDictionary ? cr.Z(containingDictionary) : null;

    public cr LastNode()
        => Owner() is HashDictionary dictionary && DictionaryChain.GetResolvedValue(dictionary, Symbol.u0, true, [ValueKind.Dictionary]) is HashDictionary containingDictionary ? cr.Z(containingDictionary) : null;

    private protected override IEnumerable<cr> GetNodes()
    {
        var current = FirstNode();
        // The walk is lazy, so dkm is compared with the value captured at the start on every step,
        // and a mismatch throws.
        var version = dkm;
        while (current is not null)
        {
            if (version != dkm)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }

            yield return current;
            current = current.mfu();
        }
    }

    private protected override void AppendItem(cr item)
    {
        Append(item);
    }

    private protected override void InsertNode(int index, cr item)
    {
        // Position 0 prepends; any other position inserts after the node at index - 1, found by
        // walking the chain, so an index equal to Count appends after the last node.
        if (index == 0)
        {
            Prepend(item);
        }
        else
        {
            InsertAfter(this[index - 1], item);
        }
    }

    private void Detach(cr action)
    {
        var dictionary = (HashDictionary)Owner();
        var prev = action.C();
        var next = action.mfu();

        if (prev is null && next is null)
        {
            // this is the only child, detach it and call to the delete handler
            emptiedHandler();
        }
        else if (prev is null)
        {
            // detaching the first child
            ElementExtensions2.AsYhElement(next).Remove(Symbol.Fy);
            // The node after the detached one loses its Symbol.Fy link and becomes the owner's
            // Symbol.PT entry; the next branch mirrors this with Symbol.Y2 and Symbol.u0.
            dictionary[Symbol.PT] = ElementExtensions2.AsYhElement(next).WithReadOnly(true);
        }
        else if (next is null)
        {
            // detaching the last child
            ElementExtensions2.AsYhElement(prev).Remove(Symbol.Y2);
            dictionary[Symbol.u0] = ElementExtensions2.AsYhElement(prev).WithReadOnly(true);
        }
        else
        {
            // detaching a middle child
            ElementExtensions2.AsYhElement(prev)[Symbol.Y2] = ElementExtensions2.AsYhElement(next).WithReadOnly(true);
            ElementExtensions2.AsYhElement(next)[Symbol.Fy] = ElementExtensions2.AsYhElement(prev).WithReadOnly(true);
        }

        // The detached node's owner and neighbour links are cleared so it can be inserted again,
        // since every insert method refuses a node that still has Symbol.My.
        var ownerDict = ElementExtensions2.AsYhElement(action);
        ownerDict.Remove(Symbol.My);
        ownerDict.Remove(Symbol.Fy);
        ownerDict.Remove(Symbol.Y2);
        // Null-conditional, so a missing owner after the detach skips mfx().
        CreateHead()?.mfx();
    }

    private protected override void RemoveNodeAt(int index)
    {
        // Finds the node by walking to index before detaching it.
        Detach(this[index]);
    }

    public void InsertAfter(cr precedingItem, cr itemToInsert)
    {
        if (precedingItem == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775761));
        }

        if (itemToInsert == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775774));
        }

        // The preceding node must resolve Symbol.My to a dictionary equal to this list's owner;
        // otherwise an exception from ExceptionFactory is thrown.
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(precedingItem), Symbol.My, true, [ValueKind.Dictionary]) is not HashDictionary parentParent ||
            parentParent != Owner())
        {
            throw ExceptionFactory.InvalidOperationFormattedAlt(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }

        // A node that already has Symbol.My is linked to an owner and is rejected; Detach clears
        // that entry.
        if (ElementExtensions2.AsYhElement(itemToInsert).ContainsKey(Symbol.My))
        {
            throw ExceptionFactory.InvalidOperationFormatted(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }


        var dictionary = (HashDictionary)Owner();
        var followingUndelc = precedingItem.mfu();

        ElementExtensions2.AsYhElement(itemToInsert)[Symbol.My] = dictionary.WithReadOnly(true);

        if (followingUndelc is null)
        {
            // inserting at the end
            ElementExtensions2.AsYhElement(precedingItem)[Symbol.Y2] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Fy] = ElementExtensions2.AsYhElement(precedingItem).WithReadOnly(true);
            // A Symbol.Y2 entry left on the new node would point past the new end, so it is
            // removed before Symbol.u0 is updated.
            ElementExtensions2.AsYhElement(itemToInsert).Remove(Symbol.Y2);
            dictionary[Symbol.u0] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
        }
        else
        {
            // inserting in the middle
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Y2] = ElementExtensions2.AsYhElement(followingUndelc).WithReadOnly(true);
            ElementExtensions2.AsYhElement(followingUndelc)[Symbol.Fy] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(precedingItem)[Symbol.Y2] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Fy] = ElementExtensions2.AsYhElement(precedingItem).WithReadOnly(true);
        }

        // The owner check above means ownerFinder returned an owner, so mfx() is called without a
        // null check.
        CreateHead().mfx();
    }

    public cr InsertTextAfter(cr preceedingItem, string title)
    {
        // Builds a new node with cr.mfy(), hands the title to its u method, inserts it after the
        // given node and returns it; the text variants for before, first and last work the same
        // way.
        var item = cr.mfy();
        item.u(title);

        InsertAfter(preceedingItem, item);

        return item;
    }

    /// <summary>
    /// Mirror image of InsertAfter: the same ownership and Symbol.My checks, with Symbol.Fy and
    /// Symbol.PT in place of Symbol.Y2 and Symbol.u0.
    /// </summary>
    public void InsertBefore(cr followingItem, cr itemToInsert)
    {
        if (followingItem == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351776211));
        }

        if (itemToInsert == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351776224));
        }

        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(followingItem), Symbol.My, true, [ValueKind.Dictionary]) is not HashDictionary parentParent ||
            parentParent != Owner())
        {
            throw ExceptionFactory.InvalidOperationFormattedAlt(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }

        if (ElementExtensions2.AsYhElement(itemToInsert).ContainsKey(Symbol.My))
        {
            throw ExceptionFactory.InvalidOperationFormatted(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }

        var dictionary = (HashDictionary)Owner();
        var prevToUndelc = followingItem.C();

        ElementExtensions2.AsYhElement(itemToInsert)[Symbol.My] = dictionary.WithReadOnly(true);

        if (prevToUndelc is null)
        {
            // inserting at the start
            ElementExtensions2.AsYhElement(followingItem)[Symbol.Fy] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Y2] = ElementExtensions2.AsYhElement(followingItem).WithReadOnly(true);
            // Clearing Symbol.Fy keeps the new first node from pointing back at an earlier node.
            ElementExtensions2.AsYhElement(itemToInsert).Remove(Symbol.Fy);
            dictionary[Symbol.PT] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
        }
        else
        {
            // inserting in the middle
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Fy] = ElementExtensions2.AsYhElement(prevToUndelc).WithReadOnly(true);
            ElementExtensions2.AsYhElement(prevToUndelc)[Symbol.Y2] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(followingItem)[Symbol.Fy] = ElementExtensions2.AsYhElement(itemToInsert).WithReadOnly(true);
            ElementExtensions2.AsYhElement(itemToInsert)[Symbol.Y2] = ElementExtensions2.AsYhElement(followingItem).WithReadOnly(true);
        }

        CreateHead().mfx();
    }

    public cr InsertTextBefore(cr followingItem, string title)
    {
        var item = cr.mfy();
        item.u(title);

        InsertBefore(followingItem, item);

        return item;
    }

    public void Prepend(cr itemToInsert)
    {
        if (itemToInsert == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351776169));
        }

        if (ElementExtensions2.AsYhElement(itemToInsert).ContainsKey(Symbol.My))
        {
            throw ExceptionFactory.InvalidOperationFormatted(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }


        // An absent owner is created here, so prepending works even before the owner exists.
        var followingItem = ownerFinder();
        if (followingItem is null)
        {
            followingItem = ownerCreator();
        }

        var followingDictionary = ElementExtensions2.AsYhElement(followingItem);
        // Empty list: the node becomes both the owner's Symbol.PT and Symbol.u0 entry and has no
        // neighbour links.
        if (FirstNode() is null)
        {
            // inserting into an empty list
            var insertedDictionary = ElementExtensions2.AsYhElement(itemToInsert);
            insertedDictionary[Symbol.My] = followingDictionary.WithReadOnly(true);
            insertedDictionary.Remove(Symbol.Fy);
            insertedDictionary.Remove(Symbol.Y2);
            followingDictionary[Symbol.PT] = insertedDictionary.WithReadOnly(true);
            followingDictionary[Symbol.u0] = insertedDictionary.WithReadOnly(true);
            CreateHead().mfx();
        }
        else
        {
            // inserting before the first
            InsertBefore(FirstNode(), itemToInsert);
        }
    }

    public cr PrependText(string title)
    {
        var item = cr.mfy();
        item.u(title);

        Prepend(item);

        return item;
    }

    public void Append(cr itemToInsert)
    {
        if (itemToInsert == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351776182));
        }

        if (ElementExtensions2.AsYhElement(itemToInsert).ContainsKey(Symbol.My))
        {
            throw ExceptionFactory.InvalidOperationFormatted(EmbeddedStrings.GetString(-1351776231), EmbeddedStrings.GetString(-1351776250));
        }


        var followingItem = ownerFinder();
        if (followingItem is null)
        {
            followingItem = ownerCreator();
        }

        var followingDictionary = ElementExtensions2.AsYhElement(followingItem);
        // Append tests emptiness through LastNode instead of FirstNode; otherwise it matches
        // Prepend and delegates to InsertAfter.
        if (LastNode() is null)
        {
            // inserting into an empty list
            var insertedDictionary = ElementExtensions2.AsYhElement(itemToInsert);
            insertedDictionary[Symbol.My] = followingDictionary.WithReadOnly(true);
            insertedDictionary.Remove(Symbol.Fy);
            insertedDictionary.Remove(Symbol.Y2);
            followingDictionary[Symbol.PT] = insertedDictionary.WithReadOnly(true);
            followingDictionary[Symbol.u0] = insertedDictionary.WithReadOnly(true);
            CreateHead().mfx();
        }
        else
        {
            // inserting after the last
            InsertAfter(LastNode(), itemToInsert);
        }
    }

    public cr AppendText(string title)
    {
        var item = cr.mfy();
        item.u(title);

        Append(item); // inserting to the end

        return item;
    }

    public void RemoveFirst()
    {
        // Removing from an empty list throws through ExceptionFactory rather than doing nothing.
        if (FirstNode() is null)
        {
            throw ExceptionFactory.InvalidStateFormatted(EmbeddedStrings.GetString(-1351776250));
        }

        Detach(this.FirstNode());
    }

    public void RemoveLast()
    {
        if (LastNode() is null)
        {
            throw ExceptionFactory.InvalidStateFormatted(EmbeddedStrings.GetString(-1351776250));
        }

        Detach(this.LastNode());
    }
}
