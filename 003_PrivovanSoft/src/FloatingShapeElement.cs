/*
 * Places a floating drawing shape during layout and draws it where it was placed. Arrange measures
 * the shape and picks a reference rectangle for each axis from the anchor. It aligns the shape's
 * frame against that rectangle and keeps wrapped shapes inside the page. It then records a
 * FloatLock in the context's renderer, keyed by the shape. Later passes compare against that lock
 * to report whether the position changed. Render draws the shape translated to the stored Bounds.
 */
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class FloatingShapeElement : PositionedItem 
{
    public FloatingShapeElement(ElementGroup parent, TextStyle action, ShapeBase shape, byte hierarchyLevel) : base(parent, action, shape, hierarchyLevel, default(ElementFlags2), false)
    {
        // Starts with no bounds, so Render draws nothing until Arrange has placed the shape.
        this.Bounds(null);
    }
    public PrivovanSoft.Document.Drawing.FloatingLayout GetFloatingLayout() => (PrivovanSoft.Document.Drawing.FloatingLayout)this.bnu.Layout;
    /// <summary>
    /// Behind-text and in-front-of-text shapes do not wrap; every other style counts as wrapped.
    /// Only wrapped shapes are clamped to the page and take part in the FloatLock bookkeeping.
    /// </summary>
    public bool IsTextWrapped() => this.GetFloatingLayout().WrappingStyle != WrappingStyle.BehindText && (GetFloatingLayout().WrappingStyle != WrappingStyle.InFrontOfText);
    public override LayoutResult Arrange(PaginationContext context) 
    {
        FloatLock jtgResult = null;
        // A wrapped shape whose lock is already in the lastPlace state stays where it is, and
        // layout continues.
        if(this.IsTextWrapped() && context.Renderer is not null && context.Renderer.TryGetValue(this.bnu, out jtgResult) && jtgResult.Z == FloatState.lastPlace)
        {
            return LayoutResult.Continue;
        }
        PrivovanSoft.Document.Drawing.Rectangle shapeRectWithoutAlignment; 

        var extralayout = (FloatingLayout)this.bnu.Layout;
        
        // Until its final position is known, the element sits as a zero-size rectangle at the left
        // of the next element in its group.
        shapeRectWithoutAlignment = this.NextInGroup().Bounds();
        ((LayoutNode)this).Bounds((new PrivovanSoft.Document.Drawing.Rectangle(shapeRectWithoutAlignment.Left, 0, 0, 0)));

        // With a stored lock and iiy() false, the stored rectangle is reused unchanged and no
        // measuring happens.
        if(jtgResult != null && !context.Renderer.iiy())
        {
            this.Bounds(jtgResult.u);
            return LayoutResult.Canceled;
        }

        double left = 0, top = 0;
        var jtgOldMargins = new RenderOptions { cpz = context.Options, u = context.Document, C = context.Layout, U = context.CurrentSection, b = context.Cache };
        var jtgRenderer = new ShapeRenderer2();
        // Renders the shape with an identity matrix only to measure it. The rectangle from ktm()
        // is the shape's frame relative to its own origin, and the alignments below subtract its
        // Left and Top offsets.
        jtgRenderer.Z(this.bnu, jtgOldMargins, new Matrix());
        var jtgRectLocalFrame = jtgRenderer.ktm();

        PrivovanSoft.Document.Drawing.Rectangle jtgRefMargins = default;
        var jtgUio = extralayout;
        // Builds the horizontal reference; only its Left and Width are used below. An anchor that
        // is not listed leaves it all zeros, so the offset is measured from x = 0.
        switch (jtgUio.HorizontalPosition.RelativeTo)
        {
            case PrivovanSoft.Document.HorizontalPositionAnchor.Character:
                // Uses the first following element that passes GetPadding(), is not another
                // floating shape and fails t(). When no element qualifies, this element is used.
                var jtgWk = (from obj in this.EnumerateGroupNext(false).Cast<FootnoteMarker>()
                             where obj.GetPadding() && !(obj is FloatingShapeElement) && !obj.t()
                             select obj).FirstOrDefault() ?? (FootnoteMarker)this;
                var jtgLast = jtgWk.GetAbsoluteBounds(t => t is PageLayout);
                // When the found element is another element and b() is true, its right edge
                // becomes the anchor x.
                if (jtgWk != this && jtgWk.b())
                {
                    jtgLast = new PrivovanSoft.Document.Drawing.Rectangle(jtgLast.Left + jtgLast.Width, 0, 0, 0);
                }
                jtgRefMargins = new PrivovanSoft.Document.Drawing.Rectangle(jtgLast.Left, 0, 0, 0);
                break;
            case PrivovanSoft.Document.HorizontalPositionAnchor.Column:
                jtgRefMargins = ((LayoutNode)this).EnumerateNext(false)
                    .First(kq => kq is ContentNavigator)
                    .GetAbsoluteBounds(t => t is PageLayout);
                break;
            case PrivovanSoft.Document.HorizontalPositionAnchor.Margin:
                if (context.Pager != null)
                    jtgRefMargins = context.Pager.kys().GetAbsoluteBounds(t => t is PageLayout);
                else
                    jtgRefMargins = context.Layout.GetContentRectangle();
                break;
            case PrivovanSoft.Document.HorizontalPositionAnchor.LeftMargin:
            case PrivovanSoft.Document.HorizontalPositionAnchor.InsideMargin:
                if (context.Pager != null)
                {
                    var jtgRefPageMargins = context.Pager.GetAbsoluteBounds(t => t is PageLayout);
                    jtgRefMargins = new PrivovanSoft.Document.Drawing.Rectangle(jtgRefPageMargins.Left, 0, context.Pager.GetDefaultPadding().Left, 0);
                }
                else
                {
                    jtgRefMargins = new PrivovanSoft.Document.Drawing.Rectangle(0, 0, context.Layout.GetDefaultPadding().Left, 0);
                }
                break;
            case PrivovanSoft.Document.HorizontalPositionAnchor.RightMargin:
            case PrivovanSoft.Document.HorizontalPositionAnchor.OutsideMargin:
                // This is a strip that ends at the page's right edge and is as wide as the right
                // padding. For example, a page spanning 0 to 600 with right padding 72 gives a
                // strip from 528 with width 72.
                if (context.Pager != null)
                {
                    var jtgRefPageMargins = context.Pager.GetAbsoluteBounds(t => t is PageLayout);
                    var jtgRight = jtgRefPageMargins.Right - context.Pager.GetDefaultPadding().Right;
                    jtgRefMargins = new PrivovanSoft.Document.Drawing.Rectangle(jtgRight, 0, context.Pager.GetDefaultPadding().Right, 0);
                }
                else
                {
                    var jtgPageRectInMargin = context.Layout.GetContentRectangle();
                    var jtgRight = jtgPageRectInMargin.Right;
                    jtgRefMargins = new PrivovanSoft.Document.Drawing.Rectangle(jtgRight, 0, context.Layout.GetDefaultPadding().Right, 0);
                }
                break;
            case PrivovanSoft.Document.HorizontalPositionAnchor.Page:
                if (context.Pager is not null)
                    jtgRefMargins = context.Pager.kys().GetAbsoluteBounds(t => t is PageLayout);
                else
                    jtgRefMargins = ((LayoutNode)context.Layout).Bounds();
                break;
            default:
                break;
        }

        // Center example: a reference at 100 with width 400 and a frame offset of 10 with width
        // 200 gives 100 + 100 - 10 = 190, so the visible frame spans 200 to 400. The default case
        // adds Value to the reference left without subtracting the frame offset.
        switch (jtgUio.HorizontalPosition.PositionType)
        {
            case HorizontalPositionType.Left:
                left = jtgRefMargins.Left - jtgRectLocalFrame.Left;
                break;
            case HorizontalPositionType.Center:
                left = (jtgRefMargins.Left) + ((jtgRefMargins.Width - jtgRectLocalFrame.Width) / 2.0) - (jtgRectLocalFrame.Left);
                break;
            case HorizontalPositionType.Right:
                left = (jtgRefMargins.Left) + jtgRefMargins.Width - jtgRectLocalFrame.Width - (jtgRectLocalFrame.Left);
                break;
            default:
                left = jtgRefMargins.Left + (double)jtgUio.HorizontalPosition.Value;
                break;
        }

        PrivovanSoft.Document.Drawing.Rectangle jtgRefMargins2 = default;
        switch (jtgUio.VerticalPosition.RelativeTo)
        {
            // Line uses the top of this element's group, and Paragraph uses the top of the first
            // following ParagraphLayout, which First requires to exist. Both references have zero
            // height.
            case PrivovanSoft.Document.VerticalPositionAnchor.Line:
                var jtgLineRect = this.Group().GetAbsoluteBounds(t => t is PageLayout);
                jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(0, jtgLineRect.Top, 0, 0);
                break;
            case PrivovanSoft.Document.VerticalPositionAnchor.Paragraph:
                var jtgPageHeaderMargins = 
                    ((LayoutNode)this).EnumerateNext(false).First(kq => kq is ParagraphLayout).GetAbsoluteBounds(t => t is PageLayout);
                jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(0, jtgPageHeaderMargins.Top, 0, 0);
                break;
            case PrivovanSoft.Document.VerticalPositionAnchor.Margin:
                if (context.Pager != null)
                    jtgRefMargins2 = context.Pager.kys().GetAbsoluteBounds(t => t is PageLayout);
                else
                    jtgRefMargins2 = context.Layout.GetContentRectangle();
                break;
            case PrivovanSoft.Document.VerticalPositionAnchor.TopMargin:
            case PrivovanSoft.Document.VerticalPositionAnchor.InsideMargin:
                if (context.Pager != null)
                {
                    var jtgRect = context.Pager.GetAbsoluteBounds(t => t is PageLayout);
                    jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(0, jtgRect.Top, 0, context.Pager.GetDefaultPadding().Top);
                }
                else
                {
                    jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(0, 0, 0, context.Layout.GetDefaultPadding().Top);
                }
                break;
            case PrivovanSoft.Document.VerticalPositionAnchor.BottomMargin:
            case PrivovanSoft.Document.VerticalPositionAnchor.OutsideMargin:
                if (context.Pager != null)
                {
                    var jtgRect = context.Pager.GetAbsoluteBounds(t => t is PageLayout);
                    var jtgH = jtgRect.Bottom - context.Pager.GetDefaultPadding().Bottom;
                    jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(0, jtgH, 0, context.Pager.GetDefaultPadding().Bottom);
                }
                else
                {
                    // Without a pager, the bottom strip starts at the layout height minus the
                    // bottom padding and is as tall as that padding.
                    double jtgRectableH = 0;
                    var jtgW = 0.0;
                    var jtgt = ((LayoutNode)context.Layout).Bounds();
                    var jtgq = jtgt.Height;
                    var amc = context.Layout.GetDefaultPadding();
                    var jtgColor = jtgq - amc.Bottom;
                    var jtgSid = context.Layout.GetDefaultPadding();
                    jtgRefMargins2 = new PrivovanSoft.Document.Drawing.Rectangle(jtgRectableH, jtgColor, jtgW, jtgSid.Bottom);
                }
                break;
            case PrivovanSoft.Document.VerticalPositionAnchor.Page:
                if (context.Pager is not null)
                    jtgRefMargins2 = context.Pager.kys().GetAbsoluteBounds(t => t is PageLayout);
                else
                    jtgRefMargins2 = ((LayoutNode)context.Layout).Bounds();
                break;
            default:
                break;
        }

        // Inside aligns like Top and Outside like Bottom, using Top and Height where the
        // horizontal step uses Left and Width.
        switch (jtgUio.VerticalPosition.PositionType)
        {
            case VerticalPositionType.Top:
            case VerticalPositionType.Inside:
                top = jtgRefMargins2.Top - jtgRectLocalFrame.Top;
                break;
            case VerticalPositionType.Center:
                top = (jtgRefMargins2.Top) + ((jtgRefMargins2.Height - jtgRectLocalFrame.Height) / 2.0) - (jtgRectLocalFrame.Top);
                break;
            case VerticalPositionType.Bottom:
            case VerticalPositionType.Outside:
                top = (jtgRefMargins2.Top) + jtgRefMargins2.Height - jtgRectLocalFrame.Height - (jtgRectLocalFrame.Top);
                break;
            default:
                top = jtgRefMargins2.Top + (double)jtgUio.VerticalPosition.Value;
                break;
        }
        // The right edge is clamped first and the left edge second, so a frame wider than the area
        // ends up flush left. Only the top is clamped vertically. For example, with an area from 0
        // to 600, a frame offset of 0 and width 100, a left of 550 becomes 500.
        if (this.IsTextWrapped() && (context.Pager != null || context.Layout != null))
        {
            var jtgMargins = context.Pager != null ? context.Pager.GetAbsoluteBounds(t => t is PageLayout) : ((LayoutNode)context.Layout).Bounds();

            if (left + jtgRectLocalFrame.Left + jtgRectLocalFrame.Width > jtgMargins.Right)
                left = jtgMargins.Right - jtgRectLocalFrame.Width - jtgRectLocalFrame.Left;
            if (left + jtgRectLocalFrame.Left < jtgMargins.Left)
                left = jtgMargins.Left - jtgRectLocalFrame.Left;
            if (top + jtgRectLocalFrame.Top < jtgMargins.Top)
                top = jtgMargins.Top - jtgRectLocalFrame.Top;
        }
        // Bounds keep the origin given to the renderer, not the visible frame corner; the lock's C
        // rectangle adds the frame offsets back.
        this.Bounds(new(left, top, jtgRectLocalFrame.Width, jtgRectLocalFrame.Height));

        if(this.IsTextWrapped() && context.Renderer is not null)
        {
            // A repeat pass only compares the stored bounds with the new ones and leaves the lock
            // unchanged.
            if(jtgResult is not null)
            {
                shapeRectWithoutAlignment = jtgResult.u;
                if(shapeRectWithoutAlignment == base.Bounds())
                {
                    return LayoutResult.Canceled;
                }
                else
                {
                    return LayoutResult.CanceledWithPositionChanged;
                }
            }
            else
            {
                // On first placement the lock stores both the bounds and the visible frame, and
                // the result always reports a position change.
                var jtgResult2 = new FloatLock();
                jtgResult2.u = base.Bounds().Value;
                jtgResult2.C = new(left + jtgRectLocalFrame.Left, 
                    top + jtgRectLocalFrame.Top, jtgRectLocalFrame.Width, jtgRectLocalFrame.Height);
                // Only Through and Tight wrapping also store what the renderer returns for a
                // matrix translated to the final left and top.
                if(jtgUio.WrappingStyle == WrappingStyle.Through || jtgUio.WrappingStyle == WrappingStyle.Tight)
                {
                    jtgResult2.y = jtgRenderer.Z(new Matrix(left, top));
                }
                context.Renderer.Add(this.bnu, jtgResult2);
                return LayoutResult.CanceledWithPositionChanged;
            }
        }
        
        // Non-wrapped shapes, and layout without a renderer, return Canceled once the new bounds
        // are set.
        return LayoutResult.Canceled;

    }
    public override void Render(Canvas canvas, RenderOptions options, Matrix matrix) 
    {
        if (base.Bounds() == null)
            return;

        // Sets the t flag on the options used for this draw, then translates the matrix to the
        // stored left and top and draws the shape at its layout size.
        options = options.Z();
        options.t = true;
        matrix = matrix.hxw();
        matrix.Z(base.Bounds().Value.Left, base.Bounds().Value.Top);
        this.bnu.__na363fbbc0b166ad1451e79c2(canvas, options, this.bnu.Layout.Size, matrix);
    }
}
