/*
 * Keeps the child layout nodes of one ChartLayout owner as a doubly linked list. The list holds
 * first, last and count, while each node carries its own PreviousSibling/NextSibling links and
 * records its owning list in Content(). A node can sit in only one list, because every insertion
 * refuses a node whose Content() is already set, and Remove and Clear reset it to null. Each
 * mutation calls the owner's Refresh() before touching links and then bumps version. The flat
 * enumerator and the nested TreeEnumerator compare version to detect changes made while they run.
 * TreeEnumerator walks nested ChartLayout groups depth first and stacks one combined Matrix2D per
 * level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ElementList : System.Collections.ICollection, ICollection<LayoutNode3> {
    /// <summary>
    /// The ChartLayout whose children this list holds; its Refresh() runs before every change, and
    /// its Key() is given to each node the Add helpers create.
    /// </summary>
    private readonly ChartLayout owner;
    /// <summary>
    /// first and last are both null exactly when the list is empty; otherwise first has no
    /// PreviousSibling and last has no NextSibling.
    /// </summary>
    private LayoutNode3 first;
    private LayoutNode3 last;
    private int count;
    /// <summary>
    /// Incremented by every add, insert, remove and clear; enumerators capture it and throw once it
    /// no longer matches.
    /// </summary>
    private uint version;
    /// <summary>
    /// Returned by ICollection.SyncRoot; no code in this list locks on it, and IsSynchronized
    /// reports false.
    /// </summary>
    private readonly object syncRoot = new object ();

    //===================================================================
    //
    // internal methods
    //
    //===================================================================

    internal ElementList(ChartLayout owner) {
        this.owner = owner;
    }

    internal ChartLayout GetOwner() {
        return owner;
    }

    //===================================================================
    //
    // public Properties
    //
    //===================================================================

    public int Count {
        get {
            return this.count;
        }
    }

    public LayoutNode3 First() {
        return this.first;
    }

    public LayoutNode3 Last() {
        return this.last;
    }

    bool System.Collections.Generic.ICollection<LayoutNode3>.IsReadOnly {
        get {
            // Read-only only when the last node from the owner's Descendants(false) is a Document3
            // whose CannotWrite() is true; an empty sequence or any other type gives false.
            var lastDescendant = ((LayoutNode3)this.GetOwner()).Descendants(false).LastOrDefault();
            var document = lastDescendant as Document3;
            return document != null && document.CannotWrite();
        }
    }

    bool System.Collections.ICollection.IsSynchronized {
        get {
            return false;
        }
    }

    object System.Collections.ICollection.SyncRoot {
        get { return this.syncRoot; }
    }

    //===================================================================
    //
    // public functions
    //
    //===================================================================

    #region Public

    public void AddLast(LayoutNode3 block) {
        // A node that already belongs to a list, this one included, is refused, so it must be
        // removed before it can be added again.
        if (block.Content() != null) {
            throw ExceptionFactory.InvalidOperationFormatted(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        ((LayoutNode3)this.GetOwner()).Refresh();

        // Ownership is set before linking, so Contains(block) is already true once the node joins
        // the chain.
        block.Content(this);

        // Empty list: the node becomes first here and last below. Otherwise, with A<->B, adding C
        // links B.Next=C and C.Prev=B, makes C last, and count goes to 3.
        if (this.first == null) {
            this.first = block;
        } else {
            this.last.NextSibling(block);
            block.PreviousSibling(this.last);
        }

        this.last = block;
        count++;
        version++;
    }

    public void AddFirst(LayoutNode3 block) {
        if (block.Content() != null) {
            throw ExceptionFactory.InvalidOperationFormatted(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        ((LayoutNode3)this.GetOwner()).Refresh();

        block.Content(this);

        // Mirror of AddLast: on an empty list the node is also last; otherwise, with B<->C, adding
        // A gives A<->B<->C and A becomes first.
        if (this.first == null) {
            this.last = block;
        } else {
            this.first.PreviousSibling(block);
            block.NextSibling(this.first);
        }

        this.first = block;
        count++;
        version++;
    }

    public void InsertAfter(LayoutNode3 sibling, LayoutNode3 block) {
        // The null checks come first because the later Content() call on a null block would throw
        // NullReferenceException instead of ArgumentNullException.
        if (sibling == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748981));
        }

        if (block == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748930));
        }

        // The sibling must already be in this list; Contains is an O(1) ownership check, not a
        // walk.
        if (!Contains(sibling)) {
            throw ExceptionFactory.InvalidOperationFormattedAlt(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        if (block.Content() != null) {
            throw ExceptionFactory.InvalidOperationFormatted(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        ((LayoutNode3)this.GetOwner()).Refresh();

        block.Content(this);
        // Order matters: the old NextSibling of sibling is linked to block before
        // sibling.NextSibling(block) overwrites it. Example: A<->C with InsertAfter(A, B) sets
        // C.Prev=B, B.Next=C, B.Prev=A, A.Next=B. If sibling was last, block becomes last.
        if (sibling.NextSibling() == null) {
            this.last = block;
        } else {
            sibling.NextSibling().PreviousSibling(block);
            block.NextSibling(sibling.NextSibling());
        }
        block.PreviousSibling(sibling);
        sibling.NextSibling(block);

        count++;
        version++;
    }

    public void InsertBefore(LayoutNode3 sibling, LayoutNode3 block) {
        if (sibling == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748939));
        }

        if (block == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748952));
        }

        if (!Contains(sibling)) {
            throw ExceptionFactory.InvalidOperationFormattedAlt(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        if (block.Content() != null) {
            throw ExceptionFactory.InvalidOperationFormatted(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        ((LayoutNode3)this.GetOwner()).Refresh();

        block.Content(this);
        // Mirror of InsertAfter: the old PreviousSibling is relinked before it is overwritten, and
        // block becomes first when sibling was first.
        if (sibling.PreviousSibling() == null) {
            this.first = block;
        } else {
            sibling.PreviousSibling().NextSibling(block);
            block.PreviousSibling(sibling.PreviousSibling());
        }
        block.NextSibling(sibling);
        sibling.PreviousSibling(block);

        count++;
        version++;
    }

    /// <summary>
    /// Like the other Add helpers, this builds the node from the owner's Key(), then appends it
    /// when before is null or inserts it ahead of before. before must be in this list, or
    /// InsertBefore throws.
    /// </summary>
    public ContainerState AddStart(Name2 name, LayoutNode3 before) {
        ContainerState m = new ContainerState(((LayoutNode3)this.GetOwner()).Key(), ContainerKind.Start, name, FlagWrapper.Wrap(HashDictionary.CreateDefault()));
        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)m);
        } else {
            this.AddLast((LayoutNode3)m);
        }

        return m;
    }

    public ContainerState AddPoint(Name2 name, LayoutNode3 before) {
        ContainerState m = new ContainerState(((LayoutNode3)this.GetOwner()).Key(), ContainerKind.Point, name, FlagWrapper.Wrap(HashDictionary.CreateDefault()));
        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)m);
        } else {
            this.AddLast((LayoutNode3)m);
        }

        return m;
    }

    public ContainerState AddEnd(LayoutNode3 before) {
        // Unlike AddStart and AddPoint, this end marker gets a default Name2 and no flag
        // dictionary.
        ContainerState m = new ContainerState(((LayoutNode3)this.GetOwner()).Key(), ContainerKind.End, default(Name2), null);
        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)m);
        } else {
            this.AddLast((LayoutNode3)m);
        }

        return m;
    }

    public ChartLayout AddGroup(LayoutNode3 before) {
        ChartLayout m = new ChartLayout(((LayoutNode3)this.GetOwner()).Key(), null);
        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)m);
        } else {
            this.AddLast((LayoutNode3)m);
        }

        return m;
    }

    public PathLengthTable AddStyled(GlyphRun glyphs, StyleBase style, double size, LayoutNode3 before) {
        PathLengthTable drawing = new PathLengthTable(((LayoutNode3)this.GetOwner()).Key());

        // Glyphs and style are set on the new node before it enters the list.
        drawing.Z(glyphs);

        drawing.mfe().kkq().Z(style, size);

        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)drawing);
        }
        else {
            this.AddLast((LayoutNode3)drawing);
        }

        return drawing;
    }

    public PathBuilder4 AddMarker(LayoutNode3 before) {

        PathBuilder4 table = new PathBuilder4(((LayoutNode3)this.GetOwner()).Key());

        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)table);
        }
        else {
            this.AddLast((LayoutNode3)table);
        }

        return table;
    }

    public ImagePage AddSpacer(ImageResource image, LayoutNode3 before) {
        ImagePage page = new ImagePage(((LayoutNode3)this.GetOwner()).Key(), false, null);

        page.SetClipPath(image);

        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)page);
        }
        else {
            this.AddLast((LayoutNode3)page);
        }

        return page;
    }

    public LinkedShape AddLabel(ShapeFeature feature, LayoutNode3 before) {
        LinkedShape shape = new LinkedShape(((LayoutNode3)this.GetOwner()).Key(), null);

        shape.Source(feature);

        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)shape);
        }
        else {
            this.AddLast((LayoutNode3)shape);
        }
        return shape;
    }

    public FontContainerItem AddShape(FeatureValue value, LayoutNode3 before) {
        FontContainerItem item = new FontContainerItem(((LayoutNode3)this.GetOwner()).Key(), null);

        item.SetOwner(value);

        if (before != null) {
            this.InsertBefore(before, (LayoutNode3)item);
        }
        else {
            this.AddLast((LayoutNode3)item);
        }
        return item;
    }

    /// <summary>
    /// The node that is inserted and returned is the result of CreateChild, not the argument, so
    /// callers must keep the return value.
    /// </summary>
    public LayoutNode3 AddNode(LayoutNode3 node, LayoutNode3 before) {
        if (node == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748897));
        }

        node = node.CreateChild(((LayoutNode3)this.GetOwner()).Key());

        if (before != null) {
            this.InsertBefore(before, node);
        } else {
            this.AddLast(node);
        }

        return node;
    }

    public TPdfContentElement AddTyped<TPdfContentElement>(TPdfContentElement element, LayoutNode3 before) where TPdfContentElement : LayoutNode3 {
        // The cast throws InvalidCastException if CreateChild returns a node that is not a
        // TPdfContentElement.
        return (TPdfContentElement)this.AddNode(element, before);
    }

    public bool Remove(LayoutNode3 block) {
        // Returns false, with no change, for null or for a node owned by another list. Example:
        // removing B from A<->B<->C links A.Next=C and C.Prev=A; removing the only node sets first
        // and last to null.
        if (this.Contains(block)) {
            ((LayoutNode3)this.GetOwner()).Refresh();

            if (block.PreviousSibling() == null) {
                this.first = block.NextSibling();
            } else {
                block.PreviousSibling().NextSibling(block.NextSibling());
            }
            if (block.NextSibling() == null) {
                this.last = block.PreviousSibling();
            } else {
                block.NextSibling().PreviousSibling(block.PreviousSibling());
            }
            // Clearing the owner and both links lets the node pass the ownership check of a later
            // add.
            block.Content((ElementList)null);
            block.PreviousSibling((LayoutNode3)null);
            block.NextSibling((LayoutNode3)null);
            count--;
            version++;
            return true;
        } else {
            return false;
        }
    }

    public void RemoveLast() {
        // Unlike Remove, which returns false, an empty list throws here.
        if (this.last == null) {
            throw ExceptionFactory.InvalidStateFormatted(new object[] { EmbeddedStrings.GetString(-1351749011) });
        }
        this.Remove(this.last);
    }

    public void RemoveFirst() {
        if (this.first == null) {
            throw ExceptionFactory.InvalidStateFormatted(new object[] { EmbeddedStrings.GetString(-1351749011) });
        }
        this.Remove(this.first);
    }

    public void Clear() {
        ((LayoutNode3)this.GetOwner()).Refresh();

        // next is read before the node's links are cleared; otherwise the walk would stop after
        // the first node. version is bumped even when the list was already empty.
        LayoutNode3 block = this.first;
        while (block != null) {
            var next = block.NextSibling();
            block.Content((ElementList)null);
            block.PreviousSibling((LayoutNode3)null);
            block.NextSibling((LayoutNode3)null);
            block = next;
        }

        this.first = null;
        this.last = null;
        this.count = 0;
        this.version++;
    }

    public bool Contains(LayoutNode3 block) {
        // Compared as object references, so any == overloads on the types play no part.
        return block != null && (object)block.Content() == (object)this;
    }

    /// <summary>
    /// No bounds check: a short array throws IndexOutOfRangeException from the indexer after the
    /// earlier slots are written. A null array throws only if the list has a node.
    /// </summary>
    public void CopyTo(LayoutNode3[] array, int arrayIndex) {
        foreach (LayoutNode3 block in this) {
            array[arrayIndex++] = block;
        }
    }

    public IEnumerator<LayoutNode3> GetEnumerator() {
        // Iterator code runs on the first MoveNext, so version is captured then; the check happens
        // before each node is yielded.
        uint startVersion = this.version;
        for (LayoutNode3 node = this.first; node != null; node = node.NextSibling()) {
            if (startVersion != this.version) {
                throw ExceptionFactory.InvalidStateDefault();
            }
            yield return node;
        }
    }

    public PrunableView GetTreeEnumerator() {
        return new PrunableView(this, Matrix2D.Identity());
    }

    public PrunableView GetTreeEnumerator(Matrix2D context) {
        return new PrunableView(this, context);
    }

    /// <summary>
    /// Example: in A B C D, ExtractRange(B, C) leaves A G D, with B C moved into the new group G.
    /// If end comes before start, the loop never meets it and moves every node from start to the
    /// tail.
    /// </summary>
    public ChartLayout ExtractRange(LayoutNode3 start, LayoutNode3 end) {
        if (start == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748910));
        }

        if (end == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351748919));
        }

        if (!Contains(start) || !Contains(end)) {
            throw ExceptionFactory.InvalidOperationFormattedAlt(new object[] { EmbeddedStrings.GetString(-1351749051), EmbeddedStrings.GetString(-1351749011) });
        }

        // The group is inserted before start, so it takes start's position and is not met by the
        // loop, which walks from start onward.
        ChartLayout group = this.AddGroup(start);
        LayoutNode3 next;
        for (; start != null; start = next) {
            // next is saved first because Remove clears start's NextSibling.
            next = start.NextSibling();
            this.Remove(start);
            group.Key().AddLast(start);
            if ((object)start == (object)end) {
                break;
            }
        }

        return group;
    }
    #endregion

    #region Private
    /// <summary>
    /// Struct enumerator. A copy duplicates current and started, but both copies share the same two
    /// stacks, since Stack is a reference type.
    /// </summary>
    public struct TreeEnumerator : IEnumerator<LayoutNode3> {
        readonly ElementList list;
        bool started;
        /// <summary>
        /// Holds the version captured for each list on the current path from the root, or is null
        /// when change tracking is off.
        /// </summary>
        System.Collections.Generic.Stack<uint> indexStack;
        LayoutNode3 current;
        /// <summary>
        /// The top is the matrix for nodes in the list being walked; each descent pushes the
        /// group's mff() combined with the enclosing scope.
        /// </summary>
        System.Collections.Generic.Stack<Matrix2D> scopeStack;

        internal TreeEnumerator(ElementList children, Matrix2D defaultContext, bool traceModifications = true) {
            list = children;
            current = null;
            // started true means enumeration has not begun; MoveNext clears it on the first call.
            started = true;
            if (traceModifications) {
                indexStack = new System.Collections.Generic.Stack<uint>();
                indexStack.Push(children.version);
            }
            else
                indexStack = null;
            scopeStack = new System.Collections.Generic.Stack<Matrix2D>();
            scopeStack.Push(defaultContext);
        }

        /// <summary>
        /// After MoveNext returns a group, this is still the enclosing scope; the group's own
        /// matrix is pushed only when the next call descends into it.
        /// </summary>
        public readonly Matrix2D CurrentScope() {
            return this.scopeStack.Peek();
        }

        public readonly LayoutNode3 Current {
            get {
                return current;
            }
        }

        object System.Collections.IEnumerator.Current {
            get {
                return current;
            }
        }

        /// <summary>
        /// Pre-order walk. Example: for root [A, G[B], C] it yields A, G, B, C. After B the child
        /// list has no next node and is not the root, so the walk climbs to G's next sibling C and
        /// pops both stacks.
        /// </summary>
        public bool MoveNext() {
            LayoutNode3 next;
            ElementList owner;
            // current is null both before the first call and after the end; started tells them
            // apart.
            if (current == null) {
                if (started == false) {
                    return false;
                }
                started = false;
                owner = list;
                next = owner.First();
            }
            else {
                // A group is entered on the call after it was yielded: its child list becomes the
                // owner, and its version and scope are pushed. An empty group falls straight into
                // the climbing loop.
                ChartLayout block = current as ChartLayout;
                if (block != null) {
                    owner = block.Key();
                    next = owner.First();
                    if (indexStack != null) {
                        indexStack.Push(owner.version);
                    }
                    scopeStack.Push(Matrix2D.Multiply(block.mff(), scopeStack.Peek()));
                }
                else {
                    owner = current.Content();
                    next = current.NextSibling();
                }
            }
            // loop to find next node
            while (true) {
                // A list that changed since its version was pushed throws, and so does a node left
                // without an owning list.
                if (owner == null || (indexStack != null && indexStack.Peek() != owner.version)) {
                    throw ExceptionFactory.InvalidStateDefault();
                }
                if (next != null) {
                    break;
                }
                // Only the root list ends the walk; any inner list climbs to its group's next
                // sibling.
                if (owner == list) {
                    current = null;
                    return false;
                }
                next = owner.GetOwner().NextSibling();
                owner = owner.GetOwner().Content();
                if (indexStack != null) {
                    indexStack.Pop();
                }
                scopeStack.Pop();
            }
            this.current = next;
            return true;
        }

        public void Dispose() {
            current = null;
            if (indexStack != null) {
                indexStack.Clear();
                indexStack = null;
            }
            scopeStack.Clear();
            scopeStack = null;
        }

        /// <summary>
        /// Restarts from the root with a fresh version; the scope restarts from Matrix2D.Identity()
        /// rather than the constructor's context.
        /// </summary>
        void System.Collections.IEnumerator.Reset() {
            current = null;
            started = true;
            if (indexStack != null) {
                indexStack.Clear();
                indexStack.Push(list.version);
            }
            scopeStack.Clear();
            scopeStack.Push(Matrix2D.Identity());
        }
    }
    #endregion

    //===================================================================
    //
    // explicit functions
    //
    //===================================================================

    #region Explicit
    void System.Collections.ICollection.CopyTo(System.Array array, int arrayIndex) {
        // The cast throws InvalidCastException for any array that is not a LayoutNode3[].
        this.CopyTo((LayoutNode3[])array, arrayIndex);
    }

    void System.Collections.Generic.ICollection<LayoutNode3>.Add(LayoutNode3 block) {
        this.AddLast(block);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this.GetEnumerator();
    }
    #endregion
}
