/*
 * Abstract base for layout nodes whose children form a linked chain. firstChild and lastChild mark
 * its ends, and each child's FirstChild method points it at the next child. Both setters reject
 * nodes owned by another node. Margins take the largest value per side across children, the extent
 * is the union of child bounds, Measure returns the largest child measure, and rendering walks the
 * children in order. When the first child is appended, Unlink finds the preceding chain end so
 * chains of sibling nodes join up.
 */
using System;
using System.Linq;
#nullable disable

internal abstract partial class LayoutNode2 : LinkedNode
{
  private LinkedNode firstChild;
  private LinkedNode lastChild;

  /// <summary>
  /// A copy always starts with an empty chain, whatever the source node held.
  /// </summary>
  protected LayoutNode2(LayoutNode2 copyFrom)
    : base(copyFrom)
  {
    this.firstChild = (LinkedNode) null;
    this.lastChild = (LinkedNode) null;
  }

  public LinkedNode GetBounds() => this.firstChild;

  public void FirstChild(LinkedNode value)
  {
    if (value != null && value.GetOwner() != this)
      throw new InvalidOperationException();
    this.firstChild = value;
  }

  public LinkedNode GetPreviousSiblingInOwner() => this.lastChild;

  public void LastChild(LinkedNode value)
  {
    if (value != null && value.GetOwner() != this)
      throw new InvalidOperationException();
    this.lastChild = value;
  }

  public bool HasChildren() => this.firstChild != null;

  /// <summary>
  /// Example: children with margins (1,0,2,0) and (0,3,1,0) give (1,3,2,0). When every side is
  /// zero, the default Margins is returned.
  /// </summary>
  public override Margins GetDefaultValue()
  {
    if (!this.HasChildren())
      return default(Margins);
    double num1 = 0.0;
    double num2 = 0.0;
    double num3 = 0.0;
    double num4 = 0.0;
    foreach (LinkedNode child in this.Children())
    {
      Margins margins = child.GetDefaultValue();
      num1 = Math.Max(num1, margins.Left());
      num2 = Math.Max(num2, margins.Top());
      num3 = Math.Max(num3, margins.Right());
      num4 = Math.Max(num4, margins.Bottom());
    }
    return num1 != 0.0 || num2 != 0.0 || num3 != 0.0 || num4 != 0.0 ? new Margins(new double?(num1), new double?(num2), new double?(num3), new double?(num4)) : default(Margins);
  }

  /// <summary>
  /// Example: a child spanning x 0..10 and one spanning x 5..20 give left 0 and width 20. The same
  /// is done vertically.
  /// </summary>
  public Bounds ComputeExtent()
  {
    if (!this.HasChildren())
      return default(Bounds);
    double num1 = double.MaxValue;
    double num2 = double.MaxValue;
    double val1_1 = double.MinValue;
    double val1_2 = double.MinValue;
    foreach (LinkedNode child in this.Children())
    {
      num1 = Math.Min(num1, child.GetBounds().Left());
      num2 = Math.Min(num2, child.GetBounds().Top());
      val1_1 = Math.Max(val1_1, child.GetBounds().Right());
      val1_2 = Math.Max(val1_2, child.GetBounds().Bottom());
    }
    return new Bounds(num1, num2, val1_1 - num1, val1_2 - num2);
  }

  /// <summary>
  /// Only the first child is invalidated directly before the base runs.
  /// </summary>
  public override void Invalidate()
  {
    if (this.firstChild != null)
      this.firstChild.Invalidate();
    base.Invalidate();
  }

  /// <summary>
  /// With children, returns the last child. Otherwise it returns the last child of the first
  /// descendant that has children and shares this node's container, or null. Every descendant must
  /// be a LayoutNode2, or the cast throws.
  /// </summary>
  public LinkedNode Unlink()
  {
    if (this.HasChildren())
      return this.GetPreviousSiblingInOwner();
    LinkedNode node = this.GetDescendants(false).FirstOrDefault<LinkedNode>(candidate => ((LayoutNode2) candidate).HasChildren());
    if (node != null && node.GetContainer() == this.GetContainer())
      return ((LayoutNode2) node).GetPreviousSiblingInOwner();
    return (LinkedNode) null;
  }

  /// <summary>
  /// On the first append, the chain end found by Unlink is linked to the new child, joining it to
  /// the earlier chain. Later appends link from the current last child.
  /// </summary>
  public void AppendChild(LinkedNode value)
  {
    if (this.lastChild == null)
    {
      LinkedNode previous = this.Unlink();
      if (previous != null)
        previous.FirstChild(value);
      this.firstChild = value;
      this.lastChild = value;
    }
    else
    {
      this.lastChild.FirstChild(value);
      this.lastChild = value;
    }
  }

  public void InvalidateFirstChild()
  {
    if (this.firstChild == null)
      return;
    this.firstChild.Invalidate();
  }

  /// <summary>
  /// Returns 0 when there are no children.
  /// </summary>
  public override double Measure()
  {
    double num = 0.0;
    foreach (LinkedNode child in this.Children())
      num = Math.Max(num, child.Measure());
    return num;
  }

  public override void RenderChildren(RenderContext renderer, PaintState state, AffineMatrix transform)
  {
    foreach (LinkedNode child in this.Children())
      child.RenderChildren(renderer, state, transform);
  }
}
