/*
 * Base for layout items that carry a page request, a flag byte and access bits. Each item computes
 * its drawn bounds by padding the base geometry. ComputeBounds looks at the first qualifying child
 * and leaf. It adds spacing from the request's storage on each side where that neighbour is
 * missing or differs.
 */
using System.Linq;

internal abstract class LayoutItem2 : LinkedNode
{
    private readonly byte flags;
    private readonly EncodingKind access;

    private PageRequest request;

    public LayoutItem2(LayoutNode2 owner, PageRequest request, byte flags, EncodingKind access)
        : base(owner)
    {
        this.request = request;
        this.access = access;
        this.flags = flags;
    }

    public virtual bool IsAbstract()
    {
        return false;
    }

    public virtual bool IsStatic()
    {
        return false;
    }

    public virtual bool IsVirtual()
    {
        return false;
    }

    /// <summary>
    /// Returns the negation of GetDefaultValue, which is true here, so this is false unless a
    /// subclass overrides either method.
    /// </summary>
    public virtual bool IsNotResolved()
    {
        return !GetDefaultValue();
    }

    public virtual bool IsSpecial()
    {
        return false;
    }

    /// <summary>
    /// Hides the base GetBounds and returns the flag byte. ComputeBounds calls base.GetBounds()
    /// explicitly to get the geometry.
    /// </summary>
    public new byte GetBounds()
    {
        return flags;
    }

    public bool IsPrivate()
    {
        return (GetBounds() & 1) != 0;
    }

    public bool IsProtected()
    {
        return (access & EncodingKind.Protected) == EncodingKind.Protected;
    }

    public bool IsInternal()
    {
        return (access & EncodingKind.Internal) == EncodingKind.Internal;
    }

    public bool IsPublicAccess()
    {
        return (access & EncodingKind.Public) == EncodingKind.Public;
    }

    public bool IsSealed()
    {
        return (access & EncodingKind.Sealed) == EncodingKind.Sealed;
    }

    public override bool GetDefaultValue()
    {
        return true;
    }

    public Bounds ComputeBounds()
    {
        // Containers and special items keep the base bounds without padding.
        if (this is ContainerElement || IsSpecial())
        {
            return base.GetBounds();
        }

        // Cast throws InvalidCastException if any child or leaf is not a LayoutItem2.
        LayoutItem2 first = GetChildren(false).Cast<LayoutItem2>()
            .FirstOrDefault(item => item.GetDefaultValue() && !(item is ContainerElement));
        LayoutItem2 last = GetLeaves(false).Cast<LayoutItem2>()
            .FirstOrDefault(item => item.GetDefaultValue() && !(item is ContainerElement));

        double before = 0d;
        // A side is padded when no qualifying neighbour exists, or when the neighbour's storage or
        // private bit differs from this item's.
        if (first == null || GetVisualModel().Storage != first.GetVisualModel().Storage || IsPrivate() != first.IsPrivate())
        {
            before = GetVisualModel().Storage.Value.u();
        }

        double after = 0d;
        if (last == null || GetVisualModel().Storage != last.GetVisualModel().Storage || IsPrivate() != last.IsPrivate())
        {
            after = GetVisualModel().Storage.Value.u();
        }

        // Example: base bounds 10, 20, 100, 30 with padding 2 on both sides give 8, 18, 104, 34.
        // If the first child matches, before is 0, giving left 10 and width 102.
        double left = base.GetBounds().Z() - before;
        double top = base.GetBounds().C() - GetVisualModel().Storage.Value.u();
        double width = base.GetBounds().U() + before + after;
        double height = base.GetBounds().b() + GetVisualModel().Storage.Value.u() * 2d;

        return new Bounds(left, top, width, height);
    }

    public PageRequest GetVisualModel()
    {
        return request;
    }

    public virtual BoxMetrics GetLayout()
    {
        return request.GetPrimaryPage();
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
