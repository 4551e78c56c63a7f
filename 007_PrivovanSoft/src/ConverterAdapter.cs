/*
 * Wraps a factory delegate as a resolver, passing each token reader straight to it and returning
 * the node it builds.
 */
using System;

internal sealed class ConverterAdapter<TNode> : IResolver where TNode : class, INode
{
    private readonly Func<TokenReader2, TNode> _create;

    public ConverterAdapter(Func<TokenReader2, TNode> create)
    {
        this._create = create;
    }

    public INode Create(TokenReader2 value)
    {
        return _create(value);
    }
}
