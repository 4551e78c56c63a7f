internal static partial class TreeExtensions
{
    /// <summary>
    /// Follows b links until one is null and returns that last node. If b is already null, the node
    /// itself is returned.
    /// </summary>
    public static CompletionOption FindAncestor(this CompletionOption node)
    {
        while (node.b != null)
        {
            node = node.b;
        }
        return node;
    }

    /// <summary>
    /// False only for kinds 9, 11 and 1. ValidateInsert rejects any parent for which this returns
    /// true.
    /// </summary>
    public static bool IsContainer(this CompletionOption node)
    {
        return node.m switch
        {
            (ElementKind)9 => false,
            (ElementKind)11 => false,
            (ElementKind)1 => false,
            _ => true,
        };
    }

    /// <summary>
    /// True for kinds 1, 8, 3, 7, 11 and 10, false for every other kind.
    /// </summary>
    public static bool FindChild(this CompletionOption node)
    {
        return node.m switch
        {
            (ElementKind)1 => true,
            (ElementKind)8 => true,
            (ElementKind)3 => true,
            (ElementKind)7 => true,
            (ElementKind)11 => true,
            (ElementKind)10 => true,
            _ => false,
        };
    }

    public static ParsedUri CreateNamed(this CompletionOption node, string value)
    {
        // A null value yields null rather than a ParsedUri.
        if (value != null)
        {
            return new ParsedUri(node.c0FgZ(), value);
        }
        return null;
    }

    /// <summary>
    /// Strict test: the node itself does not count, and the comparison is by reference along the b
    /// chain.
    /// </summary>
    public static bool HasAncestor(this CompletionOption node, CompletionOption ancestor)
    {
        while (node.b != null)
        {
            if (node.b == ancestor)
            {
                return true;
            }
            node = node.b;
        }
        return false;
    }

    public static System.Collections.Generic.IEnumerable<CompletionOption> Ancestors(this CompletionOption node)
    {
        // Drops the first item that AncestorsAndSelf yields.
        return System.Linq.Enumerable.Skip(node.AncestorsAndSelf(), 1);
    }

    public static System.Collections.Generic.IEnumerable<CompletionOption> AncestorsAndSelf(this CompletionOption node)
    {
        return new DepthFirstEnumerator(-2)
        {
            U = node
        };
    }

    /// <summary>
    /// True when other is node itself or lies on node's b chain.
    /// </summary>
    public static bool IsSelfOrDescendantOf(this CompletionOption node, CompletionOption other)
    {
        if (node != other)
        {
            return node.HasAncestor(other);
        }
        return true;
    }

    public static bool IsAncestorOf(this CompletionOption node, CompletionOption other)
    {
        return other.HasAncestor(node);
    }

    public static System.Collections.Generic.IEnumerable<CompletionOption> DescendantNodes(this CompletionOption node)
    {
        return new SiblingEnumerator(-2)
        {
            U = node
        };
    }

    public static System.Collections.Generic.IEnumerable<CompletionOption> NodesBeforeSelf(this CompletionOption node)
    {
        return new SelfAndSiblingsEnumerator(-2)
        {
            U = node
        };
    }

    /// <summary>
    /// The mirror of IsSelfOrDescendantOf: the b chain of other is searched for node.
    /// </summary>
    public static bool IsSelfOrAncestorOf(this CompletionOption node, CompletionOption other)
    {
        if (node != other)
        {
            return other.HasAncestor(node);
        }
        return true;
    }

    /// <summary>
    /// The search starts at b, so node itself is never returned even when it is a T. The result is
    /// null when no match exists.
    /// </summary>
    public static T FindAncestor<T>(this CompletionOption node) where T : CompletionOption
    {
        while ((node = node.b) != null)
        {
            if (node is T ancestor)
            {
                return ancestor;
            }
        }
        return default(T);
    }

    public static bool HasDescendantOfKind(this CompletionOption node)
    {
        return System.Linq.Enumerable.Any(NodeOps.SiblingsAs<dU>(node));
    }

    public static bool IsSameParent(this CompletionOption node, CompletionOption other)
    {
        // A null node compares null with other.b. A null other throws.
        return node?.b == other.b;
    }

    public static int IndexInParent(this CompletionOption node)
    {
        // Returns -1 when there is no b, or when the node is not found in b's children.
        return node.b?.IndexOfChild(node) ?? (-1);
    }

    /// <summary>
    /// Linear scan by reference; a null parent or an absent child gives -1.
    /// </summary>
    public static int IndexOfChild(this CompletionOption parent, CompletionOption child)
    {
        if (parent != null)
        {
            int index = 0;
            foreach (CompletionOption item in parent.C)
            {
                if (item == child)
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Builds a queue from NodesBeforeSelf for each node and trims the longer queue from the front
    /// until both are the same length. If the fronts then coincide, the answer is whether other's
    /// queue was longer. For example, with 3 and 5 items, other's queue loses 2 items, and matching
    /// fronts return true.
    /// </summary>
    public static bool IsBefore(this CompletionOption node, CompletionOption other)
    {
        System.Collections.Generic.Queue<CompletionOption> chain = new System.Collections.Generic.Queue<CompletionOption>(node.NodesBeforeSelf());
        System.Collections.Generic.Queue<CompletionOption> otherChain = new System.Collections.Generic.Queue<CompletionOption>(other.NodesBeforeSelf());
        int depthDifference = otherChain.Count - chain.Count;
        if (depthDifference != 0)
        {
            while (chain.Count > otherChain.Count)
            {
                chain.Dequeue();
            }
            while (otherChain.Count > chain.Count)
            {
                otherChain.Dequeue();
            }
            if (HeadsMatch(otherChain, chain))
            {
                return depthDifference > 0;
            }
        }
        // Dequeues one item from each queue per round. When the remaining fronts become the same
        // node, the answer compares the positions of the two items just removed. If the fronts
        // never meet, the result is false, and that includes node == other.
        while (chain.Count > 0)
        {
            CompletionOption current = chain.Dequeue();
            CompletionOption otherCurrent = otherChain.Dequeue();
            if (HeadsMatch(otherChain, chain))
            {
                return current.IndexInParent() < otherCurrent.IndexInParent();
            }
        }
        return false;
    }

    public static bool IsAfter(this CompletionOption node, CompletionOption other)
    {
        // Swaps the arguments of IsBefore.
        return other.IsBefore(node);
    }

    /// <summary>
    /// Only a DocumentFragment2 can have a referenced node. The result is the first ft item in the
    /// document's Z whose Z is this node, or null.
    /// </summary>
    public static CompletionOption FindReferencedNode(this CompletionOption node)
    {
        if (!(node is DocumentFragment2))
        {
            return null;
        }
        IDocument document = node.y;
        if (document == null)
        {
            return null;
        }
        return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<ft>((System.Collections.IEnumerable)document.Z), item => item.Z == node);
    }

    /// <summary>
    /// True if node contains other directly. Otherwise the check is retried against whatever node
    /// references other's topmost ancestor.
    /// </summary>
    public static bool IsWithinScope(this CompletionOption node, CompletionOption other)
    {
        if (!node.IsSelfOrAncestorOf(other))
        {
            CompletionOption referenced = other.FindAncestor().FindReferencedNode();
            if (referenced != null)
            {
                return node.IsSelfOrAncestorOf(referenced);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// The checks run in order and only throw, so a rejected insert leaves the tree untouched. The
    /// first check rejects container parents and cycles (the node containing the parent), the
    /// second a reference with another parent, and the third unsupported node types, all before any
    /// document-specific rules apply.
    /// </summary>
    public static void ValidateInsert(this CompletionOption parent, CompletionOption node, CompletionOption reference)
    {
        if (parent.IsContainer() || node.IsWithinScope(parent))
        {
            throw new DomException((ErrorCode2)3);
        }
        if (reference != null && reference.b != parent)
        {
            throw new DomException((ErrorCode2)8);
        }
        if (!(node is IMeasurable) && !(node is TextNode2) && !(node is DocumentTypeNode) && !(node is DocumentFragment2))
        {
            throw new DomException((ErrorCode2)3);
        }
        IDocument document;
        if ((document = parent as IDocument) != null)
        {
            bool flag = false;
            // Under a document parent, the rules depend on the node's kind. Kind 1 fails when k is
            // set or the reference is a doctype or has a later kind-10 sibling. Kind 11 applies
            // the same checks to its children. Kind 10 fails when m is set or an element would
            // precede it. Kind 3 always fails.
            flag = node.m switch
            {
                (ElementKind)1 => document.k != null || reference is DocumentTypeNode || reference.HasFollowingTextSibling(),
                (ElementKind)11 => node.CountElementChildren() > 1 || node.HasSpecialChild() || (node.CountElementChildren() == 1 && document.k != null) || reference is DocumentTypeNode || reference.HasFollowingTextSibling(),
                (ElementKind)10 => document.m != null || reference != null && reference.HasPrecedingElement() || (reference == null && document.k != null),
                (ElementKind)3 => true,
                _ => false,
            };
            if (flag)
            {
                throw new DomException((ErrorCode2)3);
            }
        }
        else if (node is DocumentTypeNode)
        {
            // Outside a document, doctype nodes can never be inserted.
            throw new DomException((ErrorCode2)3);
        }
    }

    /// <summary>
    /// Validates first and then inserts node before reference through container.Z. When reference
    /// is the node itself, node's u() is used as the insertion point. ChangeTracker.Release is
    /// called on the node before it is inserted. A parent that is not a ContainerNode3 gets error
    /// 9.
    /// </summary>
    public static CompletionOption ReplaceChild(this CompletionOption parent, CompletionOption node, CompletionOption reference)
    {
        ContainerNode3 nodeContainer = node as ContainerNode3;
        if (parent is ContainerNode3 container)
        {
            parent.ValidateInsert(node, reference);
            ContainerNode3 before;
            if ((before = reference as ContainerNode3) == node)
            {
                before = nodeContainer.u();
            }
            ChangeTracker.Release(parent.y ?? parent as IDocument, node);
            container.Z(nodeContainer, before, false);
            return node;
        }
        throw new DomException((ErrorCode2)9);
    }

    public static CompletionOption RemoveChild(this CompletionOption parent, CompletionOption node)
    {
        if (parent is ContainerNode3 container)
        {
            // Only a direct child, matched by b, can be removed. Anything else gets error 8.
            if (node == null || node.b != parent)
            {
                throw new DomException((ErrorCode2)8);
            }
            container.u(node as ContainerNode3, false);
            return node;
        }
        throw new DomException((ErrorCode2)9);
    }

    public static bool HasSpecialChild(this CompletionOption node)
    {
        return System.Linq.Enumerable.Any(System.Linq.Enumerable.OfType<SplittableText>((System.Collections.IEnumerable)node.C));
    }

    /// <summary>
    /// Returns false for null. Otherwise the siblings are scanned and true is returned for the
    /// first kind-10 sibling that comes after node.
    /// </summary>
    public static bool HasFollowingTextSibling(this CompletionOption node)
    {
        if (node != null)
        {
            bool flag = true;
            foreach (CompletionOption sibling in node.b.C)
            {
                if (flag)
                {
                    if (sibling != node)
                    {
                        continue;
                    }
                    flag = false;
                }
                else if (sibling.m == (ElementKind)10)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Scans siblings up to node and is true if any earlier one has kind 1.
    /// </summary>
    public static bool HasPrecedingElement(this CompletionOption node)
    {
        foreach (CompletionOption sibling in node.b.C)
        {
            if (sibling == node)
            {
                break;
            }
            if (sibling.m == (ElementKind)1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts only direct children of kind 1, not deeper descendants.
    /// </summary>
    public static int CountElementChildren(this CompletionOption node)
    {
        int count = 0;
        foreach (CompletionOption child in node.C)
        {
            if (child.m == (ElementKind)1)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the first direct child of type TNode, scanning indices below C.u. A null node gives
    /// null.
    /// </summary>
    public static TNode FindChild<TNode>(this CompletionOption node) where TNode : class, CompletionOption
    {
        if (node != null)
        {
            for (int i = 0; i < node.C.u; i++)
            {
                if (node.C[i] is TNode result)
                {
                    return result;
                }
            }
        }
        return default(TNode);
    }

    /// <summary>
    /// Depth-first in pre-order: each child is tested and then searched before its next sibling. If
    /// child A holds a TNode X and sibling B is itself a TNode, X is returned.
    /// </summary>
    public static TNode DescendantNodes<TNode>(this CompletionOption node) where TNode : class, CompletionOption
    {
        if (node != null)
        {
            for (int i = 0; i < node.C.u; i++)
            {
                CompletionOption child = node.C[i];
                TNode found = child as TNode ?? child.DescendantNodes<TNode>();
                if (found != null)
                {
                    return (TNode)(object)found;
                }
            }
        }
        return default(TNode);
    }

    public static IMeasurable FindNamedChild(this PropertyBag3 bag, string name)
    {
        // Searches the bag's Ancestors for the first It item whose Z equals name ordinally. The
        // bag must also be a CompletionOption, or the cast throws.
        return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<It>((System.Collections.IEnumerable)((CompletionOption)bag).Ancestors()), item => StringUtil.EqualsOrdinal(item.Z, name));
    }

    public static string GetText(this CompletionOption node)
    {
        if (node == null)
        {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352029194));
        }
        return node.p;
    }

    /// <summary>
    /// Sets p on every item and returns the same sequence for chaining. A null sequence throws
    /// ArgumentNullException.
    /// </summary>
    public static T AssignTextToAll<T>(this T nodes, string text) where T : System.Collections.Generic.IEnumerable<CompletionOption>
    {
        if (nodes == null)
        {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352029203));
        }
        using (System.Collections.Generic.IEnumerator<CompletionOption> enumerator = nodes.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                enumerator.Current.p = text;
            }
        }
        return nodes;
    }

    public static int IndexOfNode(this System.Collections.Generic.IEnumerable<CompletionOption> nodes, CompletionOption node)
    {
        if (nodes == null)
        {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1352029216));
        }
        // A null node returns -1 without enumerating nodes.
        if (node != null)
        {
            int index = 0;
            foreach (CompletionOption item in nodes)
            {
                if (item == node)
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    /// <summary>
    /// False if either queue is empty. Otherwise it compares the two fronts by reference without
    /// removing them.
    /// </summary>
    private static bool HeadsMatch(System.Collections.Generic.Queue<CompletionOption> first, System.Collections.Generic.Queue<CompletionOption> second)
    {
        if (first.Count > 0 && second.Count > 0)
        {
            return first.Peek() == second.Peek();
        }
        return false;
    }
}
