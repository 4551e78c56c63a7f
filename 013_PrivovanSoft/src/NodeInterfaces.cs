/*
 * Contracts for node collections and traversal: a plain node list, the attribute map, tree
 * walking, ranges, string lists and blobs. Traversal and range members pass nodes as
 * IRenderTarget. INodeList is itself an IKey, so a list can stand wherever a single key is
 * accepted.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Counts through GetCount rather than a property, and yields IKey items both by index and by
/// enumeration.
/// </summary>
internal interface INodeList : IKey, IEnumerable<IKey>, IEnumerable
{
    int GetCount();

    IKey this[int index] { get; }
}

[DomName("NamedNodeMap")]
internal interface INamedNodeMap : IEnumerable<IAttr>, IEnumerable
{
    [DomName("getNamedItem")]
    IAttr GetNamedItem(string name);

    [DomName("setNamedItem")]
    IAttr SetNamedItem(IAttr item);

    [DomName("removeNamedItem")]
    IAttr RemoveNamedItem(string name);

    /// <summary>
    /// The NS variants identify an attribute by namespace URI and local name, while SetNamedItemNS
    /// takes only the item.
    /// </summary>
    [DomName("getNamedItemNS")]
    IAttr GetNamedItemNS(string namespaceUri, string localName);

    [DomName("setNamedItemNS")]
    IAttr SetNamedItemNS(IAttr item);

    [DomName("removeNamedItemNS")]
    IAttr RemoveNamedItemNS(string namespaceUri, string localName);
}

[DomName("TreeWalker")]
internal interface ITreeWalker
{
    [DomName("nextNode")]
    IRenderTarget NextNode();

    [DomName("previousNode")]
    IRenderTarget PreviousNode();

    [DomName("parentNode")]
    IRenderTarget ParentNode();

    [DomName("firstChild")]
    IRenderTarget FirstChild();

    [DomName("lastChild")]
    IRenderTarget LastChild();

    [DomName("previousSibling")]
    IRenderTarget PreviousSibling();

    [DomName("nextSibling")]
    IRenderTarget NextSibling();
}

[DomName("Range")]
internal interface IRange
{
    [DomName("setEnd")]
    void SetEnd(IRenderTarget node, int offset);

    [DomName("setEndBefore")]
    void SetEndBefore(IRenderTarget node);

    [DomName("setStartAfter")]
    void SetStartAfter(IRenderTarget node);

    [DomName("setEndAfter")]
    void SetEndAfter(IRenderTarget node);

    [DomName("collapse")]
    void Collapse(bool toStart);

    [DomName("selectNode")]
    void SelectNode(IRenderTarget node);

    [DomName("selectNodeContents")]
    void SelectNodeContents(IRenderTarget node);

    [DomName("insertNode")]
    void InsertNode(IRenderTarget node);

    [DomName("surroundContents")]
    void SurroundContents(IRenderTarget newParent);

    /// <summary>
    /// Compares against sourceRange in the manner selected by how and returns a RangePosition.
    /// </summary>
    [DomName("compareBoundaryPoints")]
    RangePosition CompareBoundaryPoints(RangeType how, IRange sourceRange);
}

[DomName("DOMStringList")]
internal interface IStringList : IEnumerable<string>, IEnumerable
{
    [DomName("item")]
    [DomAccessor(Accessors.Getter)]
    string this[int index] { get; }

    [DomName("contains")]
    bool Contains(string entry);
}

[DomName("Blob")]
internal interface IBlob : System.IDisposable
{
    [DomName("size")]
    int Size { get; }

    [DomName("type")]
    string Type { get; }

    [DomName("isClosed")]
    bool IsClosed { get; }

    /// <summary>
    /// Slice returns an IBlob, and because IBlob is IDisposable, a slice obtained here is itself
    /// something to dispose.
    /// </summary>
    [DomName("slice")]
    IBlob Slice(int start, int end, string contentType);
}
