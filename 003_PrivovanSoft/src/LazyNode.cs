/*
 * A base for nodes whose context is built lazily through a cached LazyBox.
 */
using System;

#nullable disable

internal abstract partial class LazyNode
{
  private protected LazyNode()
  {
  }

  /// <summary>
  /// The base throws NotSupportedException, so a derived type must override it before
  /// GetLazyValue's box is evaluated.
  /// </summary>
  internal virtual IDataScope CreateNode() => throw new NotSupportedException();

  public virtual LazyBox GetLazyValue()
  {
    // Only the first call creates the box, and later calls return the same instance.
    if (this.cze == null)
      this.cze = new LazyBox(new Func<CurveContext>(this.CreateContext));
    return this.cze;
  }

  private CurveContext CreateContext() => (CurveContext) (object) this.CreateNode();
}
