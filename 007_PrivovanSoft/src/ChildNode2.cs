/// <summary>
/// Draws this node's children in coordinates shifted by GetBounds().Z() and C(). Then, if the
/// fill-style check on the default value (cast to RootGroup) passes and a next sibling exists, it
/// draws a thin black line toward that sibling using the matrix as it was before the shift.
/// </summary>
internal sealed class ChildNode2 : NodeWrapper
{
  public ChildNode2(LayoutGroup group)
    : base(group)
  {
  }

  public override TreeNode2 GetDefaultValue()
  {
    // Delegates to the owner, which must be a LinkedNode or the cast throws.
    return ((LinkedNode) this.GetOwner()).GetDefaultValue();
  }

  /// <summary>Renders the children and a separator line to the next sibling.</summary>
  /// <param name="context">Render context.</param>
  /// <param name="state">Paint state.</param>
  /// <param name="matrix">Coordinate transformation matrix.</param>
  public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix matrix)
  {
    AffineMatrix parentMatrix = matrix;
    // Translate is applied to the clone, and parentMatrix keeps the unshifted matrix for the
    // separator drawn below.
    matrix = matrix.Clone();
    matrix.Translate(((LinkedNode) this).GetBounds().Z(), ((LinkedNode) this).GetBounds().C());
    base.RenderChildren(context, state, matrix);
    if (((object) ((LinkedNode) this).GetDefaultValue() as RootGroup).FillStyleValue().jnn().u() && this.GetNextSiblingInOwner() != null)
    {
      // The line's x is midway between this node's u() bound and the next sibling's Z() bound, so
      // 100 and 120 give 110. It runs from y 0 to this node's b() bound.
      double num = (((LinkedNode) this).GetBounds().u() + this.GetNextSiblingInOwner().GetBounds().Z()) / 2.0;
      Point2D[] points = new Point2D[2]{ new Point2D(num, 0.0), new Point2D(num, ((LinkedNode) this).GetBounds().b()) };
      RenderContext target = context;
      Point2D[] points1 = points;
      DocumentSettings settings = new DocumentSettings(Color.Black);
      settings.SetScale(0.5);
      target.Process(points1, settings, (ChainBuilder) null, parentMatrix);
    }
  }
}
