/*
 * Gives lazy access to a document-level dictionary stored under CurveProperties.g2 in the
 * document's idg() dictionary. The constructor sets up three typed maps over its entries.
 * GetLazyValue looks the dictionary up, while CreateNode makes a new one and stores it in the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed partial class ResourceDictionaryBuilder : LazyNode
{
    private readonly DocumentModel document;
    internal ResourceDictionaryBuilder(DocumentModel document)
    {
        this.document = document;
        this.C = new OrderedDictionary(document);
        this.u = new iK<XK>(document, CurveProperties.rg, node =>
        {
            CurveContext dictionary = node as CurveContext;
            // A CurveContext node is reduced to its CurveProperties.eg array entry before XK.Z;
            // any other node is used as the key directly.
            return XK.Z(dictionary != null ? (ItemKey)DictionaryAccess.C(dictionary, CurveProperties.eg, DataTag.Array) : (ItemKey)node);
        }, pattern => ((LazyNode)pattern).GetLazyValue().LJFgZ(true));
        // Nodes under CurveProperties.nA are cast straight to PdfStream, so a node of another type
        // throws InvalidCastException.
        this.y = new iK<PdfStream>(document, CurveProperties.nA, node => (PdfStream)node, stream => stream.LJFgZ(true));
    }
    internal override IDataScope GetLazyValue()
    {
        return (CurveContext)DictionaryAccess.C(this.document.idg(), CurveProperties.g2, true, DataTag.Dictionary);
    }
    internal override IDataScope CreateNode()
    {
        CurveContext context = CurveContext.lia();
        // Replaces any existing entry under g2 with the new empty context.
        this.document.idg()[CurveProperties.g2] = context;
        return context;
    }
    public nK<ObjectNode, XK> GetFontMap()
    {
        return this.u;
    }
    public OrderedDictionary GetPatternMap()
    {
        return this.C;
    }
    internal iK<PdfStream> GetShadingMap()
    {
        return this.y;
    }
}
