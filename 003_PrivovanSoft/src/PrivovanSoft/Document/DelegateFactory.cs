/*
 * Turns a delegate from CharCursor to a node type into a Binding; Create calls the delegate and
 * upcasts its result to INode.
 */
using System;

#nullable disable
namespace PrivovanSoft.Document;

#nullable enable
internal sealed class DelegateFactory<T0> : Binding
  where T0 : class, INode
{
  private readonly Func<CharCursor, T0> factory;

  public DelegateFactory(Func<CharCursor, T0> factory) => this.factory = factory;

  public INode Create(CharCursor cursor) => (INode) this.factory(cursor);
}
