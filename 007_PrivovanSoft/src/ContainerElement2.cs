/*
 * A document tree container that owns a list of child elements, a decoration link collection and
 * one layout settings object whose context points back at this container. Every public constructor
 * runs the private one first. That one creates the child list and the decoration collection and
 * attaches a fresh layout, and only then are the given children or a single text node added.
 * CreateCopy and CreateFragment both rebuild a container with the same load mode and name. They
 * differ in how the layout and the children are reproduced.
 */
using System.Collections.Generic;

internal sealed class ContainerElement2: NodeAxis, ContainerNode4, Context
{
    private LoadMode loadMode;
    private CacheSettings layout;
    private string name;
    private int level;

    /// <summary>
    /// Sets u, b and the layout before any public constructor adds children, so the child list
    /// always exists when the loops run.
    /// </summary>
    private ContainerElement2(DocumentModel document, LoadMode loadMode)
      : base(document)
    {
        this.loadMode = loadMode;
        this.u = new ScopeList(this);
        this.name = (string)null;
        this.level = 0;
        this.b = new LinkCollection(this, NodeKind.Decoration);
        this.SetLayout(new CacheSettings());
    }

    public ContainerElement2(DocumentModel document, LoadMode loadMode, params ElementNode2[] children)
      : this(document, loadMode)
    {
        foreach (ElementNode2 child in children)
            this.u.Add(child);
    }

    public ContainerElement2(DocumentModel document, LoadMode loadMode, IEnumerable<ElementNode2> children)
      : this(document, loadMode)
    {
        foreach (ElementNode2 child in children)
            this.u.Add(child);
    }

    /// <summary>
    /// The string is wrapped in a new ControlNode in the same document, which gives the container
    /// exactly one child.
    /// </summary>
    public ContainerElement2(DocumentModel document, LoadMode loadMode, string text)
      : this(document, loadMode)
    {
        this.u.Add((ElementNode2)new ControlNode(document, text));
    }

    public override NodeKind CreateRange() => NodeKind.ContainerElement;

    public LoadMode Context2() => this.loadMode;

    public ScopeList GetChildren() => this.u;

    public CacheSettings GetLayout() => this.layout;

    /// <summary>
    /// Keeps the layout's context link consistent. Null is rejected and assigning the current
    /// instance does nothing. Otherwise the old layout's context is cleared before the new one is
    /// bound to this container.
    /// </summary>
    public void SetLayout(CacheSettings value)
    {
        if (value == null)
            throw new System.ArgumentNullException();
        if ((object)value == (object)this.layout)
            return;
        if (this.layout != null)
            ((BoundNode)this.layout).SetContext((Context)null);
        ((BoundNode)value).SetContext((Context)this);
        this.layout = value;
    }

    public string GetName() => this.name;

    public void SetName(string value) => this.name = value;

    internal int GetLevel() => this.level;

    internal void SetLevel(int value) => this.level = value;

    internal LinkCollection GetDecorations() => this.b;

    /// <summary>
    /// The copy stays in the same document, and its level and decorations are not carried over. The
    /// layout is cloned rather than shared, because passing the same instance to SetLayout would
    /// rebind its context to the copy.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        ContainerElement2 copy = new ContainerElement2(((TreeNode2)this).Context2(), this.Context2());
        copy.Z(this.jtv()?.kkm());
        copy.SetLayout(this.GetLayout().Clone());
        copy.SetName(this.GetName());
        if (deep)
        {
            // Children are copied only for a deep copy, each one through its own Ancestors(true)
            // call.
            foreach (ElementNode2 child in this.GetChildren())
                copy.GetChildren().Add(child.Ancestors(true));
        }
        return (TreeNode2)copy;
    }

    internal override CacheSettings GetStyle() => this.layout;

    /// <summary>
    /// Builds the matching container in the resolver's target document and binds the layout through
    /// the resolver. When deep, it converts each child with that child's own CreateFragment.
    /// </summary>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        ContainerElement2 fragment = new ContainerElement2(resolver.GetTarget(), this.Context2());
        fragment.SetLayout((CacheSettings)this.GetLayout().Bind(resolver));
        fragment.SetName(this.GetName());
        if (deep)
        {
            foreach (ElementNode2 child in this.GetChildren())
                fragment.GetChildren().Add((ElementNode2)((TreeNode2)child).CreateFragment(resolver, true));
        }
        return (TreeNode2)fragment;
    }

    /// <summary>
    /// Exposes the child list as this container's only child collection.
    /// </summary>
    IEnumerable<ChildCollection2> ContainerNode4.z8FgZ() => (IEnumerable<ChildCollection2>)new ChildCollection2[1]
    {
        (ChildCollection2) this.u
    };
}
