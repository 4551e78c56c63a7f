/*
 * Base for nodes read from PDF stream objects. Create reads the required Name under Symbol.bw and
 * dispatches to one of three factories, throwing for any other name. Each node exposes a
 * DictionaryList whose callbacks read, create on demand, or remove the array stored under
 * Symbol.yA.
 */
using System;

internal abstract partial class DataNode : PageElement
{
    private protected DataNode(TreeNodeBase node) : base(node)
    {
        hxv = new DictionaryList(GetList, CreateList, RemoveList);
    }
    public DictionaryList GetRoot() {
        return hxv;
    }
    internal static DataNode Create(PdfStreamObject stream)
    {
        Symbol kind = (Symbol)(object)DictionaryChain.GetResolvedRequiredValue(stream.GetDictionary(), Symbol.bw, new ValueKind[] { ValueKind.Name });
        if (Symbol.vx.Equals(kind))
        {
            return ImageResource.Z(stream);
        }
        if (Symbol.en.Equals(kind))
        {
            return ShapeFeature.Create(stream);
        }
        if (Symbol.eR.Equals(kind))
        {
            return BoundWrapper.Create(stream);
        }
        // Any other name throws an error built from the dictionary, the key, the value found and
        // the expected Name kind.
        throw KeyedDefinition.CreateRoot(stream.GetDictionary(), Symbol.bw, kind, new ValueKind[] { ValueKind.Name });
    }

    private NodeList2 GetList()
    {
        return (NodeList2)(object)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.yA, true, new ValueKind[] { ValueKind.Array });
    }

    private TreeNodeBase CreateList()
    {
        NodeList2 list = NodeList2.GetEmpty();
        // The new empty array is stored on the element before it is returned, so later GetList
        // calls find it.
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.yA] = (TreeNodeBase)(object)list;
        return (TreeNodeBase)(object)list;
    }

    private void RemoveList()
    {
        ElementExtensions2.AsYhElement((DeferredBase)this).Remove(Symbol.yA);
    }
}
