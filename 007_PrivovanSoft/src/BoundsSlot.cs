/*
 * Lays out and paints one slot whose content is a scene node, with optional line decorations.
 * ComputeLayout places the slot horizontally after the first qualifying child item, or at its own
 * storage offset. It then measures the content and stores those content bounds separately from the
 * slot's own layout bounds, and reports whether the slot runs past its owner. RenderChildren
 * relies on both sets of bounds already being set by ComputeLayout. It fills the slot's background
 * and draws the content shifted into place. It then draws lines chosen by the content's ListKind.
 */
using System.Linq;
using SkiaSharp;

internal class BoundsSlot : LayoutItem2
{
  // Fields
  protected SceneNode2 content;
  /// <summary>
  /// Measured bounds of the content itself, distinct from the slot's layout bounds reached through
  /// the LinkedNode cast; null until ComputeLayout has measured the content.
  /// </summary>
  private Bounds? contentBounds;

  /// <summary>
  /// When true, RenderChildren draws the ListKind lines after the content.
  /// </summary>
  private bool decorate;

  // Constructors
  public BoundsSlot(LayoutNode2 parent, PageRequest request, SceneNode2 content, byte level, EncodingKind encoding, bool decorate) : base(parent, request, level, encoding)
  {
    this.content = content;
    this.decorate = decorate;
  }

  // Methods
  [global::System.Runtime.CompilerServices.SpecialName]
  public override TreeNode2 GetDefaultValue()
  {
    return this.content;
  }

  public Bounds? GetBounds()
  {
    return this.contentBounds;
  }

  public void SetContentBounds(Bounds? bounds)
  {
    this.contentBounds = bounds;
  }

  public override LayoutResult ComputeLayout(DocumentState state)
  {
    double width = 0;
    // Finds the first child that is not a ContainerElement and passes the LinkedNode check; its
    // bounds give the starting horizontal position.
    LayoutItem2 previousItem = (LayoutItem2)this.GetChildren(false).FirstOrDefault(p => !(p is ContainerElement) && ((LinkedNode)(p as LayoutItem2)).GetDefaultValue());
    if (previousItem != null)
    {
      var previousBounds = ((LinkedNode)previousItem).GetBounds();
      width = previousBounds.u();
      // If the storage values differ, or only one of the two items is private, both storage
      // offsets are added to the start position.
      if (this.GetVisualModel().Storage != previousItem.GetVisualModel().Storage || previousItem.IsPrivate() != this.IsPrivate())
      {
        width += previousItem.GetVisualModel().Storage.Value.u() + this.GetVisualModel().Storage.Value.u();
      }
    }
    else
    {
      width = this.GetVisualModel().Storage.Value.u();
    }

    var measure = new PathBoundsCollector();
    PaintState paintState = new PaintState
    {
      iqp = state.root,
      u = state.resources,
      C = state.navigation,
      U = state.pages,
      b = state.fonts
    };
    // Measures the content under an identity matrix, so the collected bounds are in the content's
    // own coordinates.
    measure.Collect(this.content, paintState, new AffineMatrix());
    this.SetContentBounds(measure.GetBounds());

    double newWidth = width;
    double x = 0.0;
    Bounds measured = this.GetBounds().Value;
    double y = measured.U();
    measured = this.GetBounds().Value;
    // The slot's bounds take the computed start as their first argument, 0.0 as the second and the
    // measured content's U() and b() as the last two.
    base.SetBounds(new Bounds(newWidth, x, y, measured.b()));

    if (state.isTagged)
    {
      // Tagged documents always skip the overflow check below.
      return LayoutResult.SKIP_THIS_STEP;
    }

    double cellRight = ((LinkedNode)this).GetBounds().u() + this.GetVisualModel().Storage.Value.u();
    var right = ((LinkedNode)this.GetOwner()).GetBounds();
    // Overflow uses a 0.05 tolerance: with owner U() = 100, slot u() = 95 and storage u() = 5.1,
    // 100.1 - 100 = 0.1 >= 0.05 gives NONE; with storage 5.0 the difference is 0 and the step is
    // skipped.
    if (cellRight - right.U() >= 0.05)
    {
      return LayoutResult.NONE;
    }

    return LayoutResult.SKIP_THIS_STEP;
  }

  public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
  {
    var vertRef = this.GetVisualModel().CachePolicy.Value;
    // If the cache policy has either the mao or the map flag, the refresh policy is used instead.
    if (vertRef.mao() || vertRef.map())
    {
      vertRef = this.GetVisualModel().RefreshPolicy.Value;
    }

    if (!vertRef.mao() && !vertRef.map())
    {
      // Filled rectangle spans the slot's horizontal extent and the owner's full height b().
      Point2D[] lkArray = new Point2D[4]
      {
        new Point2D(((LinkedNode)this).GetBounds().Z(), 0.0),
        new Point2D(((LinkedNode)this).GetBounds().u(), 0.0),
        new Point2D(((LinkedNode)this).GetBounds().u(), ((LinkedNode)GetOwner()).GetBounds().b()),
        new Point2D(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)GetOwner()).GetBounds().b())
      };
      context.aWFgZ(lkArray, null, new ChainBuilder().ForkWith(vertRef), transform);
    }

    // State and transform are reassigned here, so the flag and translations below apply to this
    // slot's drawing only and leave the caller's matrix alone.
    state = state.Z();
    state.t = true;
    transform = transform.Clone();

    // The horizontal shift lines up the content's Z() with the slot's Z(). The vertical shift uses
    // the owner's position minus the RetryDelay value, then subtracts the content's y().
    double offsetX = ((LinkedNode)this).GetBounds().Z() - this.GetBounds().Value.Z();
    double offsetY = ((PageLayoutEngine)this.GetOwner()).GetBounds() - this.GetVisualModel().RetryDelay.Value;
    transform.Translate(offsetX, offsetY - this.GetBounds().Value.y());

    this.content.Render(context, state, this.content.GetOwner().nvl(), transform);

    // Decoration lines run from 0 to the slot's U() in the translated space, and the translations
    // inside each case add up on the same matrix.
    if (this.decorate && this.content.jtv() != null)
    {
      switch (this.content.jtv().Z())
      {
        case ListKind.Top:
        {
          Point2D[] topLineArray = new Point2D[2]
          {
            new Point2D(0.0, 0.0),
            new Point2D(((LinkedNode)this).GetBounds().U(), 0.0)
          };
          // A single line at the underline position, scaled by the layout factor b(), with the
          // underline thickness as its width.
          transform.Translate(0.0, this.GetBounds().Value.y() - this.GetLayout().Z().UnderlinePosition() * this.GetLayout().b());
          DocumentSettings topPen = new DocumentSettings(Color.v);
          topPen.SetScale(this.GetLayout().Z().UnderlineThickness() * this.GetLayout().b());
          context.aWFgZ(topLineArray, topPen, null, transform);
          break;
        }
        case ListKind.Middle:
        {
          Point2D[] middleLineArray = new Point2D[2]
          {
            new Point2D(0.0, 0.0),
            new Point2D(((LinkedNode)this).GetBounds().U(), 0.0)
          };
          // A single line at half the content height, with the subscript size as its width.
          transform.Translate(0.0, this.GetBounds().Value.b() / 2.0);
          DocumentSettings middlePen = new DocumentSettings(Color.v);
          middlePen.SetScale(this.GetLayout().Z().SubscriptYSize() * this.GetLayout().b());
          context.aWFgZ(middleLineArray, middlePen, null, transform);
          break;
        }
        case ListKind.All:
        {
          Point2D[] allLineArray = new Point2D[2]
          {
            new Point2D(0.0, 0.0),
            new Point2D(((LinkedNode)this).GetBounds().U(), 0.0)
          };
          // Two lines about the middle: the first at half height minus 1.5 widths, then the
          // translate below moves down 1.5 widths, so the second sits exactly at half height.
          transform.Translate(0.0, this.GetBounds().Value.b() / 2.0 - this.GetLayout().Z().SubscriptYSize() * this.GetLayout().b() * 1.5);
          DocumentSettings firstPen = new DocumentSettings(Color.t);
          firstPen.SetScale(this.GetLayout().Z().SubscriptYSize() * this.GetLayout().b());
          context.aWFgZ(allLineArray, firstPen, null, transform);
          transform.Translate(0.0, this.GetLayout().Z().SubscriptYSize() * this.GetLayout().b() * 1.5);
          DocumentSettings secondPen = new DocumentSettings(Color.t);
          secondPen.SetScale(this.GetLayout().Z().SubscriptYSize() * this.GetLayout().b());
          context.aWFgZ(allLineArray, secondPen, null, transform);
          break;
        }
        case ListKind.Bottom:
        {
          Point2D[] bottomLineArray = new Point2D[2]
          {
            new Point2D(0.0, 0.0),
            new Point2D(((LinkedNode)this).GetBounds().U(), 0.0)
          };
          transform.Translate(0.0, this.GetBounds().Value.y() - this.GetLayout().Z().UnderlinePosition() * this.GetLayout().b());
          DocumentSettings firstPen = new DocumentSettings(Color.t);
          firstPen.SetScale(this.GetLayout().Z().UnderlineThickness() * this.GetLayout().b());
          context.aWFgZ(bottomLineArray, firstPen, null, transform);
          // The second line is moved up by twice the thickness; for example, a thickness of 0.05
          // at scale 12 gives width 0.6 and a gap of 1.2.
          transform.Translate(0.0, (-this.GetLayout().Z().UnderlineThickness() * this.GetLayout().b()) * 2.0);
          DocumentSettings secondPen = new DocumentSettings(Color.t);
          secondPen.SetScale(this.GetLayout().Z().UnderlineThickness() * this.GetLayout().b());
          context.aWFgZ(bottomLineArray, secondPen, null, transform);
          break;
        }
      }
    }
  }
}
