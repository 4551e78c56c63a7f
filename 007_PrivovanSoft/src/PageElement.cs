/*
 * Abstract base that stores its owning tree node and registers itself with that owner on
 * construction. It reaches the owner's document through that node.
 */
using System.Runtime.CompilerServices;

internal abstract class PageElement : DeferredBase
{
  private TreeNodeBase owner;

  [SpecialName]
  internal override TreeNodeBase GetOrCreateResult() => this.owner;

  private protected PageElement(TreeNodeBase owner)
  {
    this.owner = owner;
    // A null owner skips registration, and GetRoot then returns null.
    if (this.owner == null)
      return;
    this.owner.Owner((DeferredBase) this);
  }

  public Document4 GetRoot() => ((ClonableNode) ((DeferredBase) this).GetOrCreateResult())?.ValidateWritable();
}
