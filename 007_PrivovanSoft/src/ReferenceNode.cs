/*
 * Node that points at a ScopeNode of the same document and claims it. The constructor requires a
 * non-null scope that belongs to the document, has a parent and has no context yet, then sets this
 * node as its context. CreateCopy builds a new reference to the same scope and clones the
 * annotation. CreateFragment resolves the scope through a ReferenceResolver and builds the
 * reference in the resolver's target document.
 */
using System;

internal sealed class ReferenceNode : NodeAxis
{
    // Fields
    private readonly ScopeNode target;
    // Constructors
    public ReferenceNode(DocumentModel document, ScopeNode scope) : base(document)
    {
        if (scope == null)
        {
            throw new ArgumentNullException();
        }

        if (((TreeNode2)scope).Context2() != document)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351912538));
        }

        if (scope.Parent() == null)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351912944));
        }

        if (scope.GetContext() != null)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351912881));
        }

        // Setting the context here is what the GetContext check above tests for.
        scope.SetContext(this);
        target = scope;
    }

    // Properties
    public override NodeKind CreateRange()
    {
        return NodeKind.Reference;
    }

    public new ScopeNode Context2()
    {
        return target;
    }

    public ReferenceNode CloneAsNode()
    {
        return (ReferenceNode)CreateCopy(true);
    }

    protected override TreeNode2 CreateCopy(bool deep)
    {
        ReferenceNode copy = new ReferenceNode(((TreeNode2)this).Context2(), this.Context2());

        copy.SetAnnotation(GetAnnotation()?.Clone());

        return copy;
    }

    internal override bool IsTransient()
    {
        return false;
    }

    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {

        // A scope the resolver has already mapped is reused. Otherwise the scope is copied deeply
        // and added to the target's styles before the new reference is built on it.
        if (!resolver.NodeMappings().TryGetValue(this.Context2(), out ScopeNode mapped))
        {
            mapped = (ScopeNode)this.Context2().CreateFragment(resolver, true);

            resolver.GetTarget().GetStyles().Add(mapped);
        }

        return new ReferenceNode(resolver.GetTarget(), mapped);
    }
}
#nullable restore
