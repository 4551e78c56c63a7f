/*
 * Mutable description of an element: namespace, name, alias, hidden flag, label, description,
 * owner, two string lists, and a ScopeList of ElementNode2 items tied to a DocumentModel.
 * CloneWith builds a copy bound to the resolver's target model. It copies the scalar values,
 * copies list entries one by one, resolves the owner through the resolver and passes each item
 * through the target's MapToContext.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ElementDescriptor
{
    private string namespaceName;

    private string name;

    private string alias;

    private bool isHidden;

    /// <summary>
    /// The list fields are readonly but handed out directly, so callers change their contents
    /// through Dependencies() and Dependents().
    /// </summary>
    private readonly IList<string> dependencies;

    private readonly IList<string> dependents;

    private string label;

    private string description;

    private ChartElement owner;

    /// <summary>
    /// Items start as an empty ScopeList over the given model with no node kinds.
    /// </summary>
    public ElementDescriptor(DocumentModel model)
    {
        this.gsb = new ScopeList(model, Array.Empty<NodeKind>());
        this.dependencies = new List<string>();
        this.dependents = new List<string>();
    }

    public ScopeList Items()
    {
        return this.gsb;
    }

    public string Namespace()
    {
        return this.namespaceName;
    }

    public void Namespace(string value)
    {
        this.namespaceName = value;
    }

    public string Name()
    {
        return this.name;
    }

    public void Name(string value)
    {
        this.name = value;
    }

    public string Alias()
    {
        return this.alias;
    }

    public void Alias(string value)
    {
        this.alias = value;
    }

    public bool IsHidden()
    {
        return this.isHidden;
    }

    public void IsHidden(bool value)
    {
        this.isHidden = value;
    }

    public IList<string> Dependencies()
    {
        return this.dependencies;
    }

    public IList<string> Dependents()
    {
        return this.dependents;
    }

    public string Label()
    {
        return this.label;
    }

    public void Label(string value)
    {
        this.label = value;
    }

    public string Description()
    {
        return this.description;
    }

    public void Description(string value)
    {
        this.description = value;
    }

    public ChartElement Owner()
    {
        return this.owner;
    }

    public void Owner(ChartElement value)
    {
        this.owner = value;
    }

    public ElementDescriptor CloneWith(ReferenceResolver resolver)
    {
        ElementDescriptor copy = new ElementDescriptor(resolver.GetTarget());
        copy.Namespace(this.Namespace());
        copy.Name(this.Name());
        copy.Alias(this.Alias());
        copy.IsHidden(this.IsHidden());
        // Strings are added one by one into the copy's own new lists, so later edits to either
        // object's lists do not affect the other.
        foreach (string item in this.Dependencies())
        {
            copy.Dependencies().Add(item);
        }
        foreach (string item2 in this.Dependents())
        {
            copy.Dependents().Add(item2);
        }
        copy.Label(this.Label());
        copy.Description(this.Description());
        // A null owner stays null. Otherwise the resolver maps it, and a result that is not a
        // ChartElement becomes null through the as cast.
        if (this.Owner() != null)
        {
            copy.Owner(resolver.Resolve((Binding)this.Owner()) as ChartElement);
        }
        // Each item is added as whatever the target model's MapToContext returns for it, with the
        // resolver passed along.
        foreach (ElementNode2 value in this.Items())
        {
            ElementNode2 clone = resolver.GetTarget().MapToContext<ElementNode2>(value, true, resolver);
            copy.Items().Add(clone);
        }
        return copy;
    }
}
