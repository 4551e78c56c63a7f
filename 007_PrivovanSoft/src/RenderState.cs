/*
 * Mutable drawing state for one render pass: handler, paint, rotation, origin, optional clip, text
 * style, transform, frame, level and page index. Both constructors build the same defaults, a
 * ValueHolder handler and a paint set to SKColors.Black, with level and page index of -1. Only the
 * first constructor also stores a SegmentLayout. The transform and frame are created with this
 * instance, so they are tied to the state that owns them.
 */
using SkiaSharp;

internal sealed class RenderState : ParentNode
{
  private ContextBase handler;
  private int pageIndex;
  private PaintStyle paint;
  private double rotation;
  private DoublePoint origin;
  private DoublePoint? clipOrigin;
  private PointD? clipArea;
  private TextStyle3 textStyle;
  private RenderOptions2 transform;
  private int level;
  private ShapeBuilder frame;
  private SegmentLayout context;

  public RenderState(SegmentLayout context)
  {
    this.context = context;
    this.handler = (ContextBase) new ValueHolder(this, HandlerFlags.None);
    this.paint = new PaintStyle();
    this.paint.Z().Z(SKColors.Black);
    this.paint.Z(1.0);
    this.transform = new RenderOptions2(this);
    this.frame = new ShapeBuilder((ParentNode) this);
    // The value -1 marks a level and page index that have not been assigned yet.
    this.SetLevel(-1);
    this.SetPageIndex(-1);
  }

  /// <summary>
  /// Leaves context null; SetContext can supply it later.
  /// </summary>
  public RenderState()
  {
    this.handler = (ContextBase) new ValueHolder(this, HandlerFlags.None);
    this.paint = new PaintStyle();
    this.paint.Z().Z(SKColors.Black);
    this.paint.Z(1.0);
    this.transform = new RenderOptions2(this);
    this.frame = new ShapeBuilder((ParentNode) this);
    this.SetLevel(-1);
    this.SetPageIndex(-1);
  }

  public ContextBase GetHandler()
  {
    return this.handler;
  }

  internal void SetHandler(ContextBase value) => this.handler = value;

  internal int GetPageIndex() => this.pageIndex;

  internal void SetPageIndex(int value) => this.pageIndex = value;

  public PaintStyle GetPaint() => this.paint;

  internal void SetPaint(PaintStyle value) => this.paint = value;

  public double GetRotation() => this.rotation;

  /// <summary>
  /// Normalises the angle into the range [0, 360). For example, -90 becomes 270 and 725 becomes 5;
  /// NaN passes through unchanged because both loop tests fail.
  /// </summary>
  public void SetRotation(double value)
  {
    while (value < 0.0)
      value += 360.0;
    while (value >= 360.0)
      value -= 360.0;
    this.rotation = value;
  }

  public DoublePoint GetOrigin() => this.origin;

  public void SetOrigin(DoublePoint value) => this.origin = value;

  public DoublePoint? GetClipOrigin() => this.clipOrigin;

  public void SetClipOrigin(DoublePoint? value) => this.clipOrigin = value;

  public PointD? GetClipArea() => this.clipArea;

  public void SetClipArea(PointD? value) => this.clipArea = value;

  public TextStyle3 GetTextStyle() => this.textStyle;

  public void SetTextStyle(TextStyle3 value) => this.textStyle = value;

  public RenderOptions2 GetTransform() => this.transform;

  internal int GetLevel() => this.level;

  internal void SetLevel(int value) => this.level = value;

  public ShapeBuilder GetFrame() => this.frame;

  internal void SetFrame(ShapeBuilder value) => this.frame = value;

  public SegmentLayout GetContext() => this.context;

  public void SetContext(SegmentLayout value) => this.context = value;

  /// <summary>
  /// The explicit ParentNode implementation replaces frame just as SetFrame does.
  /// </summary>
  void ParentNode.RaFgZ(ShapeBuilder value) => this.frame = value;
}
