using System.Collections.Generic;

internal abstract partial class LayoutNode {
    /// <summary>
    /// Enumerates the chain of objects reached through <see cref="PreviousAligned"/>.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumerateGroupPrevious(bool self)
    {
        // Every walk here ends at the first null link; a cyclic chain would never end.
        for (var o = self ? this : this.PreviousAligned(); o is not null; o = o.PreviousAligned())
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects reached through <see cref="PreviousInGroup"/>.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumeratePrevious(bool self)
    {
        for (var o = self ? this : this.PreviousInGroup(); o is not null; o = o.PreviousInGroup())
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects linked through the previous link.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumerateNext(bool self)
    {
        // Despite its name, this walks the previous field.
        for (var o = self ? this : this.previous; o is not null; o = o.previous)
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects linked through the group link.
    /// </summary>
    /// <param name="self">If true, the current object is included as the first item.</param>
    internal IEnumerable<LayoutNode> EnumerateGroupNext(bool self)
    {
        // Unlike the other walks, the start is not a link target, so including itself is yielded
        // separately before the loop.
        if (self)
            yield return this;
        for (var o = this.group; o is not null; o = o.group)
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects reached through <see cref="NextInGroup"/>.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumerateDescendants(bool self)
    {
        for (var o = self ? this : this.NextInGroup(); o is not null; o = o.NextInGroup())
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects reached through <see cref="NextAligned"/>.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumerateChildren(bool self)
    {
        for (var o = self ? this : this.NextAligned(); o is not null; o = o.NextAligned())
            yield return o;
    }

    /// <summary>
    /// Enumerates the chain of objects linked through the next link.
    /// </summary>
    /// <param name="self">If true, the enumeration starts with the current object.</param>
    internal IEnumerable<LayoutNode> EnumerateAncestors(bool self)
    {
        // Despite its name, this walks the next field.
        for (var o = self ? this : this.next; o is not null; o = o.next)
            yield return o;
    }

}
