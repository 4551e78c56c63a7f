using System;

/// <summary> Table row element with its own property values. </summary>
internal sealed class NumberedElement : NodeBase3, ITableRowElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    private NodeCollection<IMarkup> cells;
    public NumberedElement(DocumentContext documentManager, string name = null)
        : base(documentManager, KeyNames.z, name, ElementFlags2.NumberedBlock)

    {

    }

    public JustifyToken GetStyleSheet()
    {
        // Reads the same text property that Orientation writes.
        return StringUtil.ToEnumOrDefault(PropertyStore.Z(this, PropertyKeys.LookupText050), JustifyToken.Default);
    }

    /// <summary> Sets the orientation. </summary>
    /// <remarks> Sets the property as <see cref="string"/>.</remarks>
    public void Orientation(JustifyToken value)
    {
        // The enum name is stored as text, so the getter parses it back from that name.
        PropertyStore.Z(this, PropertyKeys.LookupText050, value.ToString(), false);
    }

    /// <summary> Gets the priority. </summary>
    /// <remarks> A property that is stored as <see cref="string"/>.
    /// </remarks>
    /// <returns> Default is <see cref="BaselineToken.DECORATIVE"/>.
    /// </returns>
    public BaselineToken Priority()
    {
        return StringUtil.ToEnumOrDefault(PropertyStore.Z(this, PropertyKeys.LookupText084), BaselineToken.DECORATIVE);
    }

    /// <summary> Sets the priority. </summary>
    /// <remarks> Sets the property as <see cref="string"/>.
    /// </remarks>
    public void Priority(BaselineToken value)
    {
        PropertyStore.Z(this, PropertyKeys.LookupText084, value.ToString(), false);
    }

    /// <summary> Gets the caption. </summary>
    public string Caption()
    {
        return PropertyStore.Z(this, PropertyKeys.LookupText086);
    }

    /// <summary> Sets the caption. </summary>
    public void NotifyChanged(string value)
    {
        PropertyStore.Z(this, PropertyKeys.LookupText086, value, false);
    }

    /// <summary> Gets the cells of this row. </summary>
    /// <returns>The collection of cells. </returns>
    public IHtmlCollection<IMarkup> Cells()
    {
        // The collection is created on first access and the same instance is returned afterwards.
        return cells ?? (cells = new NodeCollection<IMarkup>(this, false, null));
    }

    /// <summary> Gets the index of this row in its table. </summary>
    /// <returns> The zero-based index of this row, or -1. </returns>
    public int Index()
    {
        // Returns -1 when the row has no table among its ancestors.
        ITableElement temporaryStorage = TreeExtensions.FindAncestor<ITableElement>(this);
        if (temporaryStorage == null)
        {
            return -1;
        }

        return TreeExtensions.IndexOfNode(temporaryStorage.U, this);
    }

    /// <summary> Gets the index of this row in its section. </summary>
    /// <returns> The zero-based index of this row. </returns>
    public int ResolvedIndex()
    {
        // When the row's container is not a section, the index within the whole table is used
        // instead.
        ITableSection result = ((ContainerNode3)this).c0FgZ() as ITableSection;
        if (result == null)
        {
            return Index();
        }
        return TreeExtensions.IndexOfNode(result.Z, this);
    }
}
