/*
 * Wraps a dictionary node and reports which action kind it stands for by looking up its Symbol.GS
 * entry in a fixed table of seven kinds. A missing entry reads as Symbol.Empty, which gives
 * ActionKind.Unknown, as does any symbol that is not in the table.
 */
using System;
using System.Collections.Generic;

internal sealed class TypeMapper : TypedObjectBase
{
    private static readonly Dictionary<Symbol, ActionKind> kindMap;

    private TypeMapper(HashDictionary node) : base(node)
    {
    }

    static TypeMapper()
    {
        TypeMapper.kindMap = new Dictionary<Symbol, ActionKind>
        {
            {
                Symbol.pC,
                ActionKind.Thread
            },
            {
                Symbol.Kw,
                ActionKind.GoToEmbedded
            },
            {
                Symbol.ln,
                ActionKind.Uri
            },
            {
                Symbol.J2,
                ActionKind.Sound
            },
            {
                Symbol.VS,
                ActionKind.SubmitForm
            },
            {
                Symbol.Jn,
                ActionKind.ResetForm
            },
            {
                Symbol.uS,
                ActionKind.JavaScript
            }
        };
    }

    public override ActionKind GetNodeKind()
    {
        ActionKind result;
        if (!TypeMapper.kindMap.TryGetValue(DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.GS, Symbol.Empty), out result))
        {
            return ActionKind.Unknown;
        }
        return result;
    }

    internal static TypeMapper CreateFromNode(HashDictionary node)
    {
        // Goes through ElementExtensions2.GetOrCreate on the node; the lambda builds a new wrapper
        // around that same node when one is needed.
        return ElementExtensions2.GetOrCreate(node, () => new TypeMapper(node));
    }
}
