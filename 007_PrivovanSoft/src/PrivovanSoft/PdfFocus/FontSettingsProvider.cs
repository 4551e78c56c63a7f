/*
 * Gives access to one dictionary stored in the document root under Symbol.g2, and to three
 * collections built on it in the constructor. GetOrCreateResult reads that entry, which must
 * resolve to a dictionary. GetNativeHandle stores a fresh default dictionary under the same key,
 * replacing any earlier one.
 */
using System;


internal sealed class FontSettingsProvider : DeferredBase
{
    private readonly Document4 document;
    internal FontSettingsProvider(Document4 document)
    {
        this.document = document;
        this.C = new Er(document);
        // The first map reads a dictionary through its required array under Symbol.eg, casts any
        // other node to a list, and its second delegate returns the target's result marked
        // read-only. The stream map below likewise marks streams read-only.
        this.u = new PropertyMap<ActionTarget>(document, Symbol.rg, (ClonableNode node) => ActionTarget.Z(node is HashDictionary dictionary ? (NodeList2)DictionaryChain.GetResolvedRequiredValue(dictionary, Symbol.eg, new ValueKind[] { ValueKind.Array }) : (NodeList2)node), (ActionTarget target) => ((DeferredBase)target).GetOrCreateResult().WithReadOnly(true));
        this.y = new PropertyMap<PdfStreamObject>(document, Symbol.nA, (ClonableNode node) => (PdfStreamObject)node, (PdfStreamObject stream) => stream.WithReadOnly(true));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override TreeNodeBase GetOrCreateResult()
    {
        return (HashDictionary)DictionaryChain.GetResolvedValue(document.GetRootDictionary(), Symbol.g2, true, new ValueKind[] { ValueKind.Dictionary });
    }

    internal override TreeNodeBase GetNativeHandle()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        document.GetRootDictionary()[Symbol.g2] = dictionary;
        return dictionary;
    }

    public MappedCollection<StringValue, ActionTarget> GetFontDescriptors()
    {
        return this.u;
    }

    public Er GetGlyphMap()
    {
        return this.C;
    }

    internal PropertyMap<PdfStreamObject> GetMetricsSource()
    {
        return this.y;
    }
}
