/// <summary>
/// Script-facing HTML element contracts for tables, commands, selects and forms, plus the options
/// collection. All four element interfaces list the same nine base contracts, and ISelectElement
/// also adds IValidation. Each interface declares only the members particular to its element.
/// </summary>
[DomName("HTMLTableElement")]
internal interface ITableElement : IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, IParentNode, IChildElementNode, IElementCssInlineStyle, IDisposableNode
{
    [DomName("createTFoot")]
    ITableSectionElement CreateTFoot();

    [DomName("createTBody")]
    ITableSectionElement CreateTBody();
}

[DomName("HTMLCommandElement")]
internal interface ICommandElement : IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, IParentNode, IChildElementNode, IElementCssInlineStyle, IDisposableNode
{
    [DomName("type")]
    string Type { get; set; }

    [DomName("label")]
    string Label { get; set; }

    [DomName("icon")]
    string Icon { get; set; }

    [DomName("disabled")]
    bool Disabled { get; set; }

    [DomName("checked")]
    bool Checked { get; set; }

    [DomName("radiogroup")]
    string RadioGroup { get; set; }

    [DomName("command")]
    IRenderContext Command { get; }
}

[DomName("HTMLSelectElement")]
internal interface ISelectElement : IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, IParentNode, IChildElementNode, IElementCssInlineStyle, IDisposableNode, IValidation
{
    /// <summary>
    /// Both add overloads share the DOM name add and take the same before argument; they differ
    /// only in whether an option or an option group is passed.
    /// </summary>
    [DomName("add")]
    void Add(IOptionElement element, IRenderContext before);

    [DomName("add")]
    void Add(IOptionsGroupElement element, IRenderContext before);

    [DomName("remove")]
    void Remove(int index);
}

[DomName("HTMLFormElement")]
internal interface IFormElement : IRenderContext, IChildNode, IRenderTarget, IEventTarget, ITextSerializer, IParentNode, IChildElementNode, IElementCssInlineStyle, IDisposableNode
{
    [DomName("elements")]
    IHtmlFormControlsCollection Elements { get; }

    /// <summary>
    /// Carries DomAccessor(Getter) but no DomName, so this indexer is marked only as the form's
    /// indexed getter.
    /// </summary>
    [DomAccessor(Accessors.Getter)]
    IChildNode this[int index] { get; }
}

[DomName("HTMLOptionsCollection")]
internal interface IOptionsCollection : IHtmlCollection<IOptionElement>, System.Collections.Generic.IEnumerable<IOptionElement>, System.Collections.IEnumerable
{
    /// <summary>
    /// DomAccessor(Setter) marks this method as the collection's indexed setter.
    /// </summary>
    [DomAccessor(Accessors.Setter)]
    void Set(int index, IOptionElement option);

    [DomName("add")]
    void Add(IOptionElement element, IRenderContext before);

    [DomName("add")]
    void Add(IOptionsGroupElement element, IRenderContext before);
}
