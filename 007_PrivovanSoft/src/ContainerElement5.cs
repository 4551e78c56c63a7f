/*
 * Holds a container kind, a FormatOptions binding and a ScopeList of ElementNode2 children, and
 * renders a bound value into those children. ApplyTextValue reads the validator's value and, by
 * kind, writes text into the child range: list selection for kinds 4 and 7, text with a
 * placeholder for 11 and 14, a two-state marker for 2, and a date for 5. CreateCopy, Ancestors and
 * CreateFragment all build a new element of the same kind, clone the binding for it and, when deep
 * is set, copy each child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ContainerElement5 : ElementNode2, ContainerNode4
{
    private ContainerKind2 containerKind;

    private FormatOptions binding;

    /// <summary>
    /// Always reports node kind 19.
    /// </summary>
    public override NodeKind CreateRange()
    {
        return (NodeKind)19;
    }

    /// <summary>
    /// Exposes the one child list as the only collection seen through ContainerNode4.
    /// </summary>
    IEnumerable<ChildCollection2> ContainerNode4.z8FgZ()
    {
        return new ChildCollection2[1] { Context2() };
    }

    public ContainerElement5(DocumentModel document, ContainerKind2 kind)
        : base(document)
    {
        // The child list is created before SetKind and SetBinding, and the binding is built from
        // this element, so Binding() is non-null once construction ends.
        hcd = new ScopeList(this, Array.Empty<NodeKind>());
        SetKind(kind);
        SetBinding(new FormatOptions(this));
    }

    public ContainerElement5(DocumentModel document, ContainerKind2 kind, params ElementNode2[] items)
        : this(document, kind)
    {
        foreach (ElementNode2 item in items)
        {
            Context2().Add(item);
        }
    }

    public ContainerElement5(DocumentModel document, ContainerKind2 kind, IEnumerable<ElementNode2> items)
        : this(document, kind)
    {
        foreach (ElementNode2 item in items)
        {
            Context2().Add(item);
        }
    }

    /// <summary>
    /// Kind and a clone of the binding carry over to the copy; with deep set, each child is copied
    /// through its own Ancestors(true) and added in order.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        ContainerElement5 copy = new ContainerElement5(((TreeNode2)this).Context2(), Kind());
        copy.SetBinding(Binding().CloneFor(copy));
        if (deep)
        {
            foreach (ElementNode2 item in Context2())
            {
                copy.Context2().Add(item.Ancestors(true));
            }
        }

        return copy;
    }

    /// <summary>
    /// Hides the base member and returns CreateCopy(deep) cast to this type.
    /// </summary>
    public new ContainerElement5 Ancestors(bool deep)
    {
        return (ContainerElement5)CreateCopy(deep);
    }

    /// <summary>
    /// Returns the ScopeList that the constructor stored in the inherited hcd field.
    /// </summary>
    public new ScopeList Context2()
    {
        return hcd;
    }

    public ContainerKind2 Kind()
    {
        return containerKind;
    }

    internal void SetKind(ContainerKind2 kind)
    {
        containerKind = kind;
    }

    public FormatOptions Binding()
    {
        return binding;
    }

    private void SetBinding(FormatOptions value)
    {
        binding = value;
    }

    public void ApplyTextValue()
    {
        // Value is null when there is no validator. Kinds not handled by the switch change
        // nothing.
        string value = Binding().Validator()?.C();
        switch (Kind())
        {
        case (ContainerKind2)4:
        case (ContainerKind2)7:
        {
            // An empty value keeps the current selection. Otherwise the first item whose second
            // part equals the value, compared ordinally, is chosen. A miss leaves the content
            // untouched.
            NamePair selected = (string.IsNullOrEmpty(value) ? Binding().Selected() : Binding().Children().FirstOrDefault((NamePair item) => string.Equals(item.GetSecond(), value)));
            if (selected != null)
            {
                Binding().Selected(selected);
                // The chosen item's first part, with one embedded substring removed, becomes the
                // displayed text.
                value = selected.GetFirst().Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
                Utf8TextOptions options = new Utf8TextOptions();
                options.SetWriteBom(true);
                Context2().GetNodeRange().ReplaceMatches(value, Binding().Fill(), options);
            }

            break;
        }
        case (ContainerKind2)11:
        {
            CacheSettings style = Binding().Fill();
            // The placeholder is used only when the value is empty, the binding is enabled and
            // there are no children. It is drawn with a cloned style set to gray 128,128,128, so
            // the shared Fill style is not changed.
            if (string.IsNullOrEmpty(value) && Binding().Enabled() && Context2().Count == 0)
            {
                value = Binding().Placeholder();
                style = style.Clone();
                style.SetDefaultMode(new Color(128, 128, 128));
            }

            if (string.IsNullOrEmpty(value))
            {
                break;
            }

            // Tabs become spaces, and the embedded substring is removed only when Hidden() is
            // false.
            value = value.Replace('\t', ' ');
            if (!Binding().Hidden())
            {
                value = value.Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
            }

            Utf8TextOptions options = new Utf8TextOptions();
            options.SetWriteBom(true);
            Context2().GetNodeRange().ReplaceMatches(value, style, options);
            break;
        }
        // Same placeholder rule as kind 11, but the value is written without the tab or substring
        // cleanup.
        case (ContainerKind2)14:
        {
            CacheSettings style = Binding().Fill();
            if (string.IsNullOrEmpty(value) && Binding().Enabled() && Context2().Count == 0)
            {
                value = Binding().Placeholder();
                style = style.Clone();
                style.SetDefaultMode(new Color(128, 128, 128));
            }

            if (!string.IsNullOrEmpty(value))
            {
                Utf8TextOptions options = new Utf8TextOptions();
                options.SetWriteBom(true);
                Context2().GetNodeRange().ReplaceMatches(value, style, options);
            }

            break;
        }
        case (ContainerKind2)2:
        {
            bool flag;
            // An empty value uses the stored IsLocked state. Otherwise the parsed boolean is
            // written back, falling back to the stored state when parsing returns null, so an
            // unparseable value leaves IsLocked as it was.
            if (string.IsNullOrEmpty(value))
            {
                flag = Binding().IsLocked();
            }
            else
            {
                flag = XmlAttributeConverter.ParseNullableBool(value).GetValueOrDefault(Binding().IsLocked());
                Binding().IsLocked(flag);
            }

            // True picks Outline and false picks Border. The marker's symbol character becomes the
            // text, and a non-empty label is applied to the cloned style through SetAllTexts.
            Marker marker = (flag ? Binding().Outline() : Binding().Border());
            CacheSettings markerStyle = Binding().Fill().Clone();
            if (!string.IsNullOrEmpty(marker.GetLabel()))
            {
                markerStyle.SetAllTexts(marker.GetLabel());
            }

            Utf8TextOptions options = new Utf8TextOptions();
            options.SetWriteBom(true);
            Context2().GetNodeRange().ReplaceMatches(marker.GetSymbol().ToString(), markerStyle, options);
            break;
        }
        case (ContainerKind2)5:
        {
            // With no value there are three outcomes. A stored DueDate is formatted with Label as
            // a custom format if set, in Culture or the current culture. Failing that, an enabled
            // binding with a placeholder shows the placeholder. Otherwise the children are reduced
            // to a single ControlNode.
            if (string.IsNullOrEmpty(value))
            {
                if (Binding().DueDate().HasValue)
                {
                    if (!string.IsNullOrEmpty(Binding().Label()))
                    {
                        try
                        {
                            // A format string that ToString rejects throws here, and the exception
                            // is swallowed, leaving the range as it was.
                            Context2().GetNodeRange().ReplaceWithOptions(Binding().DueDate().Value.ToString(Binding().Label(), Binding().Culture() ?? System.Globalization.CultureInfo.CurrentCulture), Binding().Fill());
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        Context2().GetNodeRange().ReplaceWithOptions(Binding().DueDate().Value.ToString(Binding().Culture() ?? System.Globalization.CultureInfo.CurrentCulture), Binding().Fill());
                    }

                    break;
                }

                if (Binding().Enabled() && !string.IsNullOrEmpty(Binding().Placeholder()))
                {
                    Context2().GetNodeRange().ReplaceAll(Binding().Placeholder());
                    break;
                }

                // Reuses the first ControlNode found among the descendants, emptied of its own
                // children, and creates a new one only when there is none.
                ControlNode control = Context2().GetDescendants(true).FirstOrDefault((TreeNode2 node) => node is ControlNode) as ControlNode;
                Context2().Clear();
                if (control != null)
                {
                    control.Context2().Clear();
                    Context2().Add(control);
                }
                else
                {
                    Context2().Add(new ControlNode(((TreeNode2)this).Context2()));
                }
                break;
            }

            // Mode 2 skips date parsing: two embedded substrings are removed and the raw text is
            // written.
            if (Binding().Mode() == (EyKind)2)
            {
                value = value.Replace(EmbeddedStrings.GetString(-1352016227), string.Empty).Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
                Context2().GetNodeRange().ReplaceWithOptions(value, Binding().Fill());
                break;
            }

            // A failed parse writes nothing and leaves DueDate unchanged. On success, DueDate is
            // stored before the text is formatted, with the same Label and culture rules as above.
            if (DateTime.TryParse(value, Binding().Culture() ?? System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out var result))
            {
                Binding().DueDate(result);
                if (!string.IsNullOrEmpty(Binding().Label()))
                {
                    try
                    {
                        Context2().GetNodeRange().ReplaceWithOptions(result.ToString(Binding().Label(), Binding().Culture() ?? System.Globalization.CultureInfo.CurrentCulture), Binding().Fill());
                    }
                    catch
                    {
                    }
                }
                else
                {
                    Context2().GetNodeRange().ReplaceWithOptions(result.ToString(Binding().Culture() ?? System.Globalization.CultureInfo.CurrentCulture), Binding().Fill());
                }
            }

            break;
        }
        }
    }

    /// <summary>
    /// Works like CreateCopy but targets the resolver's document and passes the resolver on to the
    /// binding clone and to each child.
    /// </summary>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        ContainerElement5 copy = new ContainerElement5(resolver.GetTarget(), Kind());
        copy.SetBinding(Binding().CloneFor(copy, resolver));
        if (deep)
        {
            foreach (ElementNode2 item in Context2())
            {
                copy.Context2().Add((ElementNode2)item.CreateFragment(resolver, true));
            }
        }

        return copy;
    }
}
