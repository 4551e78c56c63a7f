/*
 * Places a floating scene element on the page and then draws it there. ComputeLayout measures the
 * element's shape, picks a horizontal and a vertical reference box from the RenderSettings owning
 * the scene node, and aligns the shape inside those boxes or offsets it from them. When the
 * element is anchored, the result is clamped into the outline or page box. Anchored elements also
 * keep a LayoutBlock in the shared state.annotations map, keyed by the scene node, so a later pass
 * can reuse the stored position or report that it moved. RenderChildren draws the scene node
 * translated by the bounds that layout stored.
 */
using System.Linq;


internal sealed class ContainerElement : BoundsSlot
{
  /// <summary>
  /// The element starts with no bounds, so RenderChildren draws nothing until ComputeLayout has
  /// stored a position.
  /// </summary>
  public ContainerElement(LayoutNode2 parent, PageRequest request, SceneNode2 element, byte depth)
    : base(parent, request, element, depth, EncodingKind.None, false)
    => this.SetBounds(new Bounds?());

  /// <summary>
  /// Hides the base GetBounds and returns the scene node's owner as RenderSettings; the cast throws
  /// if the owner is of another type.
  /// </summary>
  public new RenderSettings GetBounds() => (RenderSettings) this.sceneNode.GetOwner();

  /// <summary>
  /// Only anchored elements use the annotations cache and the clamping into the outline or page box
  /// further down.
  /// </summary>
  public bool HasAnchor()
  {
    return this.GetBounds().Handler() != ClipMode.Free && this.GetBounds().Handler() != ClipMode.Floating;
  }

  public override LayoutResult ComputeLayout(DocumentState state)
  {
    bool anchored = this.HasAnchor();
    LayoutBlock cached = null;
    // The cache is consulted only for anchored elements, and only when the state has an
    // annotations map.
    if (anchored && state.annotations != null && state.annotations.TryGetValue((CacheKey2) this.sceneNode, out cached))
    {
      // An Excluded entry ends layout at once with Skipped, leaving the element's bounds
      // untouched.
      if (cached.Header == EntryState.Excluded)
        return LayoutResult.Skipped;
    }
    // Before the real position is known, the element gets a zero-size box at the left edge of its
    // next sibling in the owner.
    Bounds current = this.GetNextSiblingInOwner().GetBounds();
    ((LinkedNode) this).SetBounds(new Bounds(current.Left(), 0.0, 0.0, 0.0));
    // A cached position is reused only while the annotations map is not dirty; in that case no
    // measuring is done.
    if (cached != null && !state.annotations.IsDirty())
    {
      this.SetBounds(new Bounds?(cached.Footer));
      return LayoutResult.Done;
    }
    RenderSettings settings = (RenderSettings) this.sceneNode.GetOwner();
    // The collector measures the shape under an identity transform, so shape is in the element's
    // own coordinates and the offsets below move it onto the reference box.
    PathBoundsCollector collector = new PathBoundsCollector();
    collector.Collect(this.sceneNode, new PaintState()
    {
      Root = state.root,
      Resources = state.resources,
      Navigation = state.navigation,
      Pages = state.pages,
      Fonts = state.fonts
    }, new AffineMatrix());
    Bounds shape = collector.GetBounds();
    double offsetX = 0.0;
    double offsetY = 0.0;
    Matrix horizontal = settings.Host();
    Bounds anchor = new Bounds();
    // Only Left and Width of the horizontal reference box are used later; an anchor kind not
    // listed here leaves it as an empty Bounds at zero.
    switch (horizontal.HorizontalAnchor())
    {
      case AlignmentKind.Character:
        // For Character anchoring, the first child that has a default value, is not a nested
        // ContainerElement and is not internal supplies the position; the element itself is used
        // when there is none.
        LayoutItem2 item = this.GetChildren(false).Cast<LayoutItem2>().FirstOrDefault(n => ((LinkedNode) n).GetDefaultValue() && !(n is ContainerElement) && !n.IsInternal()) ?? this;
        Bounds itemBounds = item.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        // A private item anchors just past its right edge, at Left plus Width, instead of at its
        // left edge.
        if (item != this && item.IsPrivate())
          itemBounds = new Bounds(itemBounds.Left() + itemBounds.Width(), 0.0, 0.0, 0.0);
        anchor = new Bounds(itemBounds.Left(), 0.0, 0.0, 0.0);
        break;
      case AlignmentKind.Column:
        anchor = ((LinkedNode) this).GetAncestors(false).First(n => n is NodeWrapper).GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        break;
      case AlignmentKind.Margin:
        anchor = state.outlines == null ? state.navigation.ComputeContentBounds() : state.outlines.GetContainer().GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        break;
      case AlignmentKind.LeftMargin:
      case AlignmentKind.InsideMargin:
        // Without outlines, the left-margin strip runs from x = 0 with the page's left margin as
        // its width.
        if (state.outlines != null)
        {
          Bounds leftBounds = state.outlines.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
          Margins leftMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          anchor = new Bounds(leftBounds.Left(), 0.0, leftMargins.Left(), 0.0);
          break;
        }
        Margins pageLeftMargins = ((LinkedNode) state.navigation).GetDefaultSize();
        anchor = new Bounds(0.0, 0.0, pageLeftMargins.Left(), 0.0);
        break;
      case AlignmentKind.RightMargin:
      case AlignmentKind.OutsideMargin:
        if (state.outlines != null)
        {
          Bounds rightBounds = state.outlines.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
          Margins rightMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          // The strip starts at the outline's right edge minus its right margin; for example,
          // right 600 and margin 50 give a strip at 550 that is 50 wide.
          double rightStart = rightBounds.Right() - rightMargins.Right();
          rightMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          anchor = new Bounds(rightStart, 0.0, rightMargins.Right(), 0.0);
          break;
        }
        Bounds content = state.navigation.ComputeContentBounds();
        Margins pageRightMargins = ((LinkedNode) state.navigation).GetDefaultSize();
        anchor = new Bounds(content.Right(), 0.0, pageRightMargins.Right(), 0.0);
        break;
      case AlignmentKind.Page:
        anchor = state.outlines == null ? ((LinkedNode) state.navigation).GetBounds() : state.outlines.GetContainer().GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        break;
    }
    // Example with anchor Left 100 and Width 200, and shape Left 10 and Width 50: Left gives 90,
    // Center gives 100 + 75 - 10 = 165, Right gives 100 + 200 - 50 - 10 = 240.
    switch (horizontal.HorizontalAlign())
    {
      case AlignKind.Left:
        offsetX = anchor.Left() - shape.Left();
        break;
      case AlignKind.Center:
        offsetX = anchor.Left() + (anchor.Width() - shape.Width()) / 2.0 - shape.Left();
        break;
      case AlignKind.Right:
        offsetX = anchor.Left() + anchor.Width() - shape.Width() - shape.Left();
        break;
      default:
        // Unlike the aligned cases, the plain offset does not subtract shape.Left.
        offsetX = anchor.Left() + horizontal.HorizontalOffset();
        break;
    }
    AxisSpec vertical = settings.Source3();
    Bounds reference = new Bounds();
    // Only Top and Height of the vertical reference box are used; an unlisted kind leaves it empty
    // at zero.
    switch (vertical.VerticalAnchor())
    {
      case Fill.Line:
        Bounds lineBounds = this.GetOwner().GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        reference = new Bounds(0.0, lineBounds.Top(), 0.0, 0.0);
        break;
      case Fill.Paragraph:
        Bounds paragraphBounds = ((LinkedNode) this).GetAncestors(false).First(n => n is FlowLayoutNode).GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        reference = new Bounds(0.0, paragraphBounds.Top(), 0.0, 0.0);
        break;
      case Fill.Margin:
        reference = state.outlines == null ? state.navigation.ComputeContentBounds() : state.outlines.GetContainer().GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        break;
      case Fill.TopMargin:
      case Fill.InsideMargin:
        if (state.outlines != null)
        {
          Bounds topBounds = state.outlines.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
          Margins topMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          reference = new Bounds(0.0, topBounds.Top(), 0.0, topMargins.Top());
          break;
        }
        Margins pageTopMargins = ((LinkedNode) state.navigation).GetDefaultSize();
        reference = new Bounds(0.0, 0.0, 0.0, pageTopMargins.Top());
        break;
      case Fill.BottomMargin:
      case Fill.OutsideMargin:
        if (state.outlines != null)
        {
          Bounds bottomBounds = state.outlines.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
          Margins bottomMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          double bottomStart = bottomBounds.Bottom() - bottomMargins.Bottom();
          bottomMargins = ((LinkedNode) state.outlines).GetDefaultSize();
          reference = new Bounds(0.0, bottomStart, 0.0, bottomMargins.Bottom());
          break;
        }
        Bounds pageBounds = ((LinkedNode) state.navigation).GetBounds();
        Margins pageBottomMargins = ((LinkedNode) state.navigation).GetDefaultSize();
        // The bottom-margin strip starts at page height minus bottom margin; for example, 842 - 72
        // = 770, with a height of 72.
        double pageBottomStart = pageBounds.Height() - pageBottomMargins.Bottom();
        pageBottomMargins = ((LinkedNode) state.navigation).GetDefaultSize();
        reference = new Bounds(0.0, pageBottomStart, 0.0, pageBottomMargins.Bottom());
        break;
      case Fill.Page:
        reference = state.outlines == null ? ((LinkedNode) state.navigation).GetBounds() : state.outlines.GetContainer().GetBoundsWithin((LayoutNode2 n) => n is BlockLayout);
        break;
    }
    // Inside is handled like Top and Outside like Bottom.
    switch (vertical.VerticalAlign())
    {
      case AxisAlign.Top:
      case AxisAlign.Inside:
        offsetY = reference.Top() - shape.Top();
        break;
      case AxisAlign.Center:
        offsetY = reference.Top() + (reference.Height() - shape.Height()) / 2.0 - shape.Top();
        break;
      case AxisAlign.Bottom:
      case AxisAlign.Outside:
        offsetY = reference.Top() + reference.Height() - shape.Height() - shape.Top();
        break;
      default:
        // As on the horizontal axis, the plain offset ignores shape.Top.
        offsetY = reference.Top() + vertical.VerticalOffset();
        break;
    }
    // The right edge is held first and the left edge second, so a shape wider than the limit ends
    // up flush with the limit's left edge; vertically, only the top edge is held.
    if (anchored)
    {
      if (state.outlines != null || state.navigation != null)
      {
        Bounds limit = state.outlines != null ? state.outlines.GetBoundsWithin((LayoutNode2 n) => n is BlockLayout) : ((LinkedNode) state.navigation).GetBounds();
        if (offsetX + shape.Left() + shape.Width() > limit.Right())
          offsetX = limit.Right() - shape.Width() - shape.Left();
        if (offsetX + shape.Left() < limit.Left())
          offsetX = limit.Left() - shape.Left();
        if (offsetY + shape.Top() < limit.Top())
          offsetY = limit.Top() - shape.Top();
      }
    }
    // X and Y are offsets rather than the shape's page position; Body below adds shape.Left and
    // shape.Top to get that position.
    this.SetBounds(new Bounds?(new Bounds(offsetX, offsetY, shape.Width(), shape.Height())));
    if (anchored && state.annotations != null)
    {
      Bounds? placed;
      // When a cached entry exists but the map is dirty, the new bounds are compared with the
      // stored Footer: equal returns Done, otherwise Changed. The stored entry itself is not
      // updated here.
      if (cached != null)
      {
        current = cached.Footer;
        placed = base.GetBounds();
        if (placed.HasValue && current == placed.GetValueOrDefault())
          return LayoutResult.Done;
        return LayoutResult.Changed;
      }
      // On the first layout of an anchored element, a new entry records the bounds as Footer and
      // the shape's page rectangle as Body, then Changed is returned.
      LayoutBlock block = new LayoutBlock();
      placed = base.GetBounds();
      block.Footer = placed.Value;
      block.Body = new Bounds(offsetX + shape.Left(), offsetY + shape.Top(), shape.Width(), shape.Height());
      if (settings.Handler() == ClipMode.Shape || settings.Handler() == ClipMode.Path)
        block.Segments = collector.GetTransformedPaths(new AffineMatrix(offsetX, offsetY));
      state.annotations.Add((CacheKey2) this.sceneNode, block);
      return LayoutResult.Changed;
    }
    return LayoutResult.Done;
  }

  public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
  {
    if (!base.GetBounds().HasValue)
      return;
    // State and transform are cloned so the caller's copies stay unchanged while this element is
    // drawn as absolutely placed.
    state = state.Clone();
    state.IsAbsolute = true;
    transform = transform.Clone();
    // Shifts drawing by the stored Left and Top, which are the offsets computed in ComputeLayout.
    transform.Translate(base.GetBounds().Value.Left(), base.GetBounds().Value.Top());
    this.sceneNode.Render(context, state, this.sceneNode.GetOwner().Source(), transform);
  }
}
