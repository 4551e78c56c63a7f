/*
 * Search helpers over the element tree. FilterChildren returns a lazy sequence of the items of
 * type T that pass a predicate, drawn either from the nodes GC yields or from the source's direct
 * C entries. FindFirstByName and CollectByName walk Group entries depth-first, testing the D name
 * and a property value respectively. FirstByName tries both tests on a flat sequence, and
 * HasElementFlag checks whether a flag set covers a node's kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ExtensionHelpers
{
    public static IEnumerable<T> FilterChildren<T>(this CompletionOption source, bool deep, Func<T, bool> predicate) where T: class, CompletionOption
    {
        // A null predicate accepts every item of type T.
        predicate = predicate ?? (item => true);
        if (deep)
        {
            return source.FilterDeep(predicate);
        }

        return ExtensionHelpers.FilterShallow(source, predicate);
    }

    private static IEnumerable<T> FilterDeep<T>(this CompletionOption source, Func<T, bool> predicate) where T: class, CompletionOption
    {
        return new GC(source).OfType<T>().Where(predicate);
    }

    /// <summary>
    /// Pre-order depth-first search: each measurable entry is tested on D, then its own C group is
    /// searched before the next sibling, so the first match in document order wins. Entries that
    /// are not IMeasurable are skipped along with their subtrees, and null means no match.
    /// </summary>
    public static IMeasurable FindFirstByName(this Group group, string name)
    {
        for (int i = 0; i < group.u; i++)
        {
            if (!(group[i] is IMeasurable item))
            {
                continue;
            }

            if (StringUtil.Z(item.D, name))
            {
                return item;
            }

            item = ExtensionHelpers.FindFirstByName(((CompletionOption)item).C, name);
            if (item != null)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Same traversal as FindFirstByName, but it matches the property read through G0FgZ with
    /// PropertyKeys.Z. Every match is appended to results in pre-order, and results is not cleared
    /// first.
    /// </summary>
    public static void CollectByName(this Group group, string name, List<IMeasurable> results)
    {
        for (int i = 0; i < group.u; i++)
        {
            if (!(group[i] is IMeasurable item))
            {
                continue;
            }

            if (StringUtil.Z(item.G0FgZ((string)null, PropertyKeys.Z), name))
            {
                results.Add(item);
            }

            ExtensionHelpers.CollectByName(((CompletionOption)item).C, name, results);
        }
    }

    /// <summary>
    /// The flag for the node's kind must be fully set. Kinds not listed match only when flags
    /// equals wS.a exactly.
    /// </summary>
    public static bool HasElementFlag(this wS flags, CompletionOption node)
    {
        switch (node.m)
        {
            case ElementKind.Character:
                return (flags & wS.Z) == wS.Z;
            case ElementKind.Image:
                return (flags & wS.C) == wS.C;
            case ElementKind.Chart:
                return (flags & wS.dN) == wS.dN;
            case ElementKind.Table:
                return (flags & wS.Dz) == wS.Dz;
            case ElementKind.List:
                return (flags & wS.Il) == wS.Il;
            case ElementKind.ListItem:
                return (flags & wS.zA) == wS.zA;
            case ElementKind.BorderedContainer:
                return (flags & wS.f_) == wS.f_;
            case ElementKind.Bookmark:
                return (flags & wS.d_) == wS.d_;
            case ElementKind.Metadata:
                return (flags & wS.i) == wS.i;
            case ElementKind.Sound:
                return (flags & wS.vV) == wS.vV;
            case ElementKind.FieldSymbol:
                return (flags & wS.y_) == wS.y_;
            case ElementKind.DocumentElement:
                return (flags & wS.dc) == wS.dc;
            default:
                return flags == wS.a;
        }
    }

    /// <summary>
    /// Lazy: only the direct entries of source.C are examined, and only while the result is
    /// enumerated.
    /// </summary>
    private static IEnumerable<T> FilterShallow<T>(this CompletionOption source, Func<T, bool> predicate) where T: class, CompletionOption
    {
        for (int i = 0; i < source.C.u; i++)
        {
            if (source.C[i] is T item && predicate(item))
            {
                yield return item;
            }
        }
    }

    /// <summary>
    /// A D match anywhere beats an earlier property match, because the property pass starts only
    /// after the D pass finds nothing. items may be enumerated twice, and null is returned when
    /// neither pass matches.
    /// </summary>
    public static T FirstByName<T>(this IEnumerable<T> items, string name) where T: class, IMeasurable
    {
        foreach (T item in items)
        {
            if (StringUtil.Z(item.D, name))
            {
                return item;
            }
        }

        foreach (T item in items)
        {
            if (StringUtil.Z(item.G0FgZ((string)null, PropertyKeys.Z), name))
            {
                return item;
            }
        }

        return default(T);
    }
}
