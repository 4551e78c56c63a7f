/*
 * Searches a Group's node tree with extension methods, either by a rule resolved from a selector
 * string or by comparing names and kinds directly. Each walk is depth-first and tests a node
 * before its children; matches are gathered into a NodeCollection, or only the first one is
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class NodeQuery
{
    public static IMeasurable FindNamedChild
        (this Group array, string selector, CompletionOption context)
    {
        // The scope comes from the context and is also what CreateRule falls back to when the
        // group is empty.
        var scope = GetScope(context);
        var rule = CreateRule(array, (CompletionOption)scope, selector);
        // rule is null only when the group is empty and no scope was found; a selector that cannot
        // be resolved throws instead.
        if (rule != null)
        {
            return ChainHelper.FindFirst
                (rule, array.OfType<IMeasurable>(), scope);
        }
        return null;
    }

    public static IHtmlCollection<IMeasurable> FindAllNamedChildren
        (this Group array, string caption, CompletionOption context)
    {
        var scope = GetScope(context);
        var rule = CreateRule(array, (CompletionOption)scope, caption);
        if (rule != null)
        {
            return ChainHelper.FindAll
                (rule, array.OfType<IMeasurable>(), scope);
        }
        return new NodeCollection<IMeasurable>(Enumerable.Empty<IMeasurable>());
    }

    public static IHtmlCollection<IMeasurable> FindByPath(this Group array, string text)
    {
        var items = new List<IMeasurable>();
        // When splitting yields no names, the tree is not walked and the collection is empty.
        var names = StringUtil.SplitWhitespace(text);
        if (names.Length > 0)
        {
            CollectWithAllNames(array, names, items);
        }
        return new NodeCollection<IMeasurable>(items);
    }

    public static IHtmlCollection<IMeasurable> FindByNameFilter(this Group array, string text1)
    {
        var items = new List<IMeasurable>();
        // Text equal to the embedded string becomes null, which CollectByName treats as matching
        // every element.
        CollectByName(array, !StringUtil.EqualsOrdinal(text1, EmbeddedStrings.GetString(-1352013781)) ? text1 : (string)null, items);
        return new NodeCollection<IMeasurable>(items);
    }

    public static IHtmlCollection<IMeasurable> FindByNameAndKind(this Group array, string caption, string fontName)
    {
        var items = new List<IMeasurable>();
        // The first string must equal element.C ordinally; the second, after the same
        // embedded-string check, is matched case-insensitively against element.u.
        CollectByNameAndKind(array, caption, !StringUtil.EqualsOrdinal(fontName, EmbeddedStrings.GetString(-1352013781)) ? fontName : (string)null, items);
        return new NodeCollection<IMeasurable>(items);
    }

    public static T FindFirst<T>
        (this Group array, IRule text1) where T : class, IMeasurable
    {
        // If the first match is not a T, the result is null; the search does not go on to a later
        // T.
        return FindFirst(array, text1) as T;
    }

    public static IMeasurable FindFirst(this Group col, IRule captionHash)
    {
        for (int index = 0; index < col.u; ++index)
        {
            if (col[index] is IMeasurable element)
            {
                // A node is tested before its children, and its children are searched only when O
                // is set.
                if (ChainHelper.MatchesParent(captionHash, element))
                    return element;
                if (((CompletionOption)element).O)
                {
                    element = FindFirst(((CompletionOption)element).C, captionHash);
                    if (element != null)
                        return element;
                }
            }
        }
        return null;
    }

    public static IHtmlCollection<IMeasurable> FindAllMatching(this Group col, IRule captionHash)
    {
        var items = new List<IMeasurable>();
        CollectMatching(col, captionHash, items);
        return new NodeCollection<IMeasurable>(items);
    }

    public static void CollectMatching
        (this Group col, IRule captionHash, List<IMeasurable> items)
    {
        for (int index1 = 0; index1 < col.u; ++index1)
        {
            var node = col[index1] as IMeasurable;
            if (node != null)
            {
                // Each top-level node's descendants are tested through NodeOps.DescendantsAs; this
                // loop does not recurse itself.
                foreach (var element in NodeOps.DescendantsAs<IMeasurable>((CompletionOption)node))
                {
                    if (ChainHelper.MatchesParent(captionHash, element))
                        items.Add(element);
                }
            }
        }
    }

    public static bool HasAllNames(this ChangeSource source, string[] names)
    {
        // An empty names array yields true; the loop stops at the first name that MCFgZ rejects.
        for (var index = 0; index < names.Length; ++index)
        {
            if (source.MCFgZ(names[index]) == false)
            {
                return false;
            }
        }
        return true;
    }

    private static void CollectWithAllNames
        (this Group col, string[] text1, List<IMeasurable> items)
    {
        for (int index = 0; index < col.u; ++index)
        {
            if (col[index] is IMeasurable element)
            {
                // Children are searched whenever y is nonzero, whether or not the parent matched.
                if (HasAllNames(element.U, text1))
                {
                    items.Add(element);
                }
                if (((IParentNode)element).y != 0)
                    CollectWithAllNames(((CompletionOption)element).C, text1, items);
            }
        }
    }

    private static void CollectByName(this Group col, string caption, List<IMeasurable> items)
    {
        for (int index = 0; index < col.u; ++index)
        {
            if (col[index] is IMeasurable element)
            {
                // A null caption adds every element; otherwise the comparison ignores case.
                if (caption == null || StringUtil.EqualsIgnoreCase(caption, element.u))
                    items.Add(element);
                if (((IParentNode)element).y != 0)
                    CollectByName(((CompletionOption)element).C, caption, items);
            }
        }
    }

    private static void CollectByNameAndKind
        (this Group col, string fontName, string caption, List<IMeasurable> items)
    {
        for (int index = 0; index < col.u; ++index)
        {
            if (col[index] is IMeasurable element)
            {
                if (StringUtil.EqualsOrdinal(element.C, fontName))
                {
                    if (caption == null || StringUtil.EqualsIgnoreCase(caption, element.u))
                        items.Add(element);
                }
                if (((IParentNode)element).y != 0)
                    CollectByNameAndKind(((CompletionOption)element).C, fontName, caption, items);
            }
        }
    }

    private static IMeasurable GetScope(CompletionOption node)
    {
        // Tries the node itself when it is IMeasurable, then a document's k, then a PropertyBag3's
        // u, and otherwise returns null; a document whose k is null falls through to the
        // PropertyBag3 test.
        return node is IMeasurable measurable ? measurable : (node as IDocument)?.k ??
            (node is PropertyBag3 pdfPage ? pdfPage.u : (IMeasurable)null);
    }

    private static IRule CreateRule(Group group, CompletionOption context, string selector)
    {
        // The first group item, or the context when the group is empty, supplies the resolver
        // chain; a null Resolve result throws DomException rather than returning null.
        var first = group.u > 0 ? group[0] : context;
        return first == null ? null : first.y.DSFgZ().UAFgZ<IResourceResolver>().Resolve(selector) ?? throw new DomException(ErrorCode2.Uy);
    }
}
