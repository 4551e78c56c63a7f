/*
 * Positions a floating shape on the page and, when the shape wraps text, records its area so that
 * surrounding text can flow around it. Format leaves a zero-size inline placeholder, measures the
 * shape geometry, resolves a horizontal and a vertical anchor rectangle from the page, margins,
 * column, line, paragraph or table cell, and applies the alignment or offset. A new wrap area is
 * added to the shared TextWrapping table with a NeedRestart result so that the layout runs again;
 * on later passes an unchanged position lets formatting continue. Render draws the shape
 * translated to the stored position.
 */
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents floating shape.
    /// </summary>
    internal sealed class FloatingFrame : GraphicsFrame
    {
        public FloatingFrame(FramesContainer parent, ShapeBase shape, FormatState state)
            : base(parent, shape, InlineFlags.None, state)
        {
            _floatingBounds = null;
        }
        public override bool IsFloating
        {
            get { return true; }
        }
        /// <summary>
        /// Gets <see cref="FloatingLayout"/> of the shape.
        /// </summary>
        public FloatingLayout Layout
        {
            get
            {
                return (FloatingLayout)_shape.Layout;
            }
        }
        public bool HasWrapping
        {
            get
            {
                // Only shapes behind or in front of text leave the text flow alone.
                return Layout.WrappingStyle != WrappingStyle.BehindText && Layout.WrappingStyle != WrappingStyle.InFrontOfText;
            }
        }
        public override FormatResult Format(FormatState state)
        {
            double x, y;
            Padding padding;
            TextWrapItem textWrapItem = null;
            FloatingLayout layout;
            Rectangle r, baseRect;
            TextWrapItem item;
            var hasWrapping = HasWrapping;
            if (hasWrapping && state.TextWrapping != null)
            {
                // A shape whose wrap entry was rejected cannot be placed here, so the frame
                // reports that it is out of bounds.
                if (state.TextWrapping.TryGetValue(_shape, out textWrapItem) && textWrapItem.State == AnchorState.Rejected)
                    return FormatResult.OutOfBounds;
            }
            //Zero size.
            r = NextSibling.Bounds;
            Bounds = new Rectangle(r.Left, 0, 0, 0);
            // An already registered shape reuses its stored position unless the wrapping state
            // asks for a recalculation.
            if (textWrapItem != null && !state.TextWrapping.RestartWhenChangeFloatingBounds)
            {
                _floatingBounds = textWrapItem.FloatingBounds;
                return FormatResult.DoneAndContinue;
            }

            layout = (FloatingLayout)_shape.Layout;
            // Drawing the geometry once yields its real bounds, whose Left and Top may differ from
            // zero; later steps subtract them so that the visible edge, not the origin, lands on
            // the anchor.
            ShapeGeometryRenderer geoRend = new ShapeGeometryRenderer();
            var childState = new RenderState() { Options = state.Options, Document = state.Document, Page = state.Page, Section = state.Section, AutoUpdateFields = state.AutoUpdateFields };
            geoRend.Render(_shape, childState, new Matrix());
            Rectangle size = geoRend.GetBounds();

            x = 0;
            y = 0;
            var h = layout.HorizontalPosition;
            baseRect = default(Rectangle);
            switch (h.RelativeTo)
            {
                //Page.
                case HorizontalPositionAnchor.Page:
                    if (state.TableCell != null)
                        baseRect = state.TableCell.CellText.GetRelativeBounds(p => p is Page);
                    else
                        baseRect = state.Page.Bounds;
                    break;
                //Paragraph.
                case HorizontalPositionAnchor.Character:
                    // Character anchoring uses only the left edge of the first non-floating frame
                    // that SiblingsBefore(false) yields, or of this frame when there is none.
                    var prev = SiblingsBefore(false).FirstOrDefault(p => !(p is InlineFrame && ((InlineFrame)p).IsFloating));
                    if (prev == null)
                        prev = this;
                    r = prev.GetRelativeBounds(p => p is FramesContainer);
                    baseRect = new Rectangle(r.Left, 0, 0, 0);
                    break;
                //Column.
                case HorizontalPositionAnchor.Column:
                    baseRect = Ancestors(false).First(p => p is TextColumn).GetRelativeBounds(p => p is FramesContainer);
                    break;
                //Margin.
                case HorizontalPositionAnchor.Margin:
                    if (state.TableCell != null)
                        baseRect = state.TableCell.CellText.GetRelativeBounds(p => p is Page);
                    else
                        baseRect = state.Page.TextBounds;
                    break;
                case HorizontalPositionAnchor.LeftMargin:
                case HorizontalPositionAnchor.InsideMargin:
                    if (state.TableCell != null)
                    {
                        r = state.TableCell.GetRelativeBounds(p => p is Page);
                        baseRect = new Rectangle(r.Left, 0, state.TableCell.Margins.Left, 0);
                    }
                    else
                    {
                        baseRect = new Rectangle(0, 0, state.Page.Margins.Left, 0);
                    }
                    break;
                case HorizontalPositionAnchor.RightMargin:
                case HorizontalPositionAnchor.OutsideMargin:
                    if (state.TableCell != null)
                    {
                        r = state.TableCell.GetRelativeBounds(p => p is Page);
                        baseRect = new Rectangle(r.Right - state.TableCell.Margins.Right, 0, state.TableCell.Margins.Right, 0);
                    }
                    else
                    {
                        r = state.Page.TextBounds;
                        baseRect = new Rectangle(r.Right, 0, state.Page.Margins.Right, 0);
                    }
                    break;
            }
            switch (h.PositionType)
            {
                case HorizontalPositionType.Left:
                    // Example: with an anchor left of 72 and a geometry Left of -5, x = 77, so the
                    // drawn edge sits at 72.
                    x = baseRect.Left - size.Left;
                    break;
                case HorizontalPositionType.Center:
                    // Example: an anchor left of 72 and width 468 with a shape 100 wide and Left 0
                    // give x = 72 + 184 = 256.
                    x = baseRect.Left + (baseRect.Width - size.Width) / 2 - size.Left;
                    break;
                case HorizontalPositionType.Right:
                    x = baseRect.Left + baseRect.Width - size.Width - size.Left;
                    break;
                default:
                    // Absolute positions add the offset to the anchor's left without correcting
                    // for the geometry offset.
                    x = baseRect.Left + h.Value;
                    break;
            }

            var v = layout.VerticalPosition;
            baseRect = default(Rectangle);
            switch (v.RelativeTo)
            {
                //Page.
                case VerticalPositionAnchor.Page:
                    if (state.TableCell != null)
                        baseRect = state.TableCell.CellText.GetRelativeBounds(p => p is Page);
                    else
                        baseRect = state.Page.Bounds;
                    break;
                case VerticalPositionAnchor.Line:
                    // Line anchoring takes the top of the parent line relative to its text region.
                    r = Parent.GetRelativeBounds(p => p is TextRegion);
                    baseRect = new Rectangle(0, r.Top, 0, 0);
                    break;
                //Paragraph.
                case VerticalPositionAnchor.Paragraph:
                    r = Ancestors(false).First(p => p is Paragraph).GetRelativeBounds(p => p is FramesContainer);
                    baseRect = new Rectangle(0, r.Top, 0, 0);
                    break;
                //Margin.
                case VerticalPositionAnchor.Margin:
                    if (state.TableCell != null)
                        baseRect = state.TableCell.CellText.GetRelativeBounds(p => p is Page);
                    else
                        baseRect = state.Page.TextBounds;
                    break;
                case VerticalPositionAnchor.TopMargin:
                case VerticalPositionAnchor.InsideMargin:
                    if (state.TableCell != null)
                    {
                        r = state.TableCell.GetRelativeBounds(p => p is Page);
                        baseRect = new Rectangle(0, r.Top, 0, state.TableCell.Margins.Top);
                    }
                    else
                    {
                        baseRect = new Rectangle(0, 0, 0, state.Page.Margins.Top);
                    }
                    break;
                case VerticalPositionAnchor.BottomMargin:
                case VerticalPositionAnchor.OutsideMargin:
                    if (state.TableCell != null)
                    {
                        r = state.TableCell.GetRelativeBounds(p => p is Page);
                        baseRect = new Rectangle(0, r.Bottom - state.TableCell.Margins.Bottom, 0, state.TableCell.Margins.Bottom);
                    }
                    else
                    {
                        r = state.Page.Bounds;
                        // Outside a table cell, the bottom margin band starts at the page height
                        // minus the bottom margin.
                        baseRect = new Rectangle(0, r.Height - state.Page.Margins.Bottom, 0, state.Page.Margins.Bottom);
                    }
                    break;
            }
            switch (v.PositionType)
            {
                case VerticalPositionType.Top:
                case VerticalPositionType.Inside:
                    y = baseRect.Top - size.Top;
                    break;
                case VerticalPositionType.Center:
                    y = baseRect.Top + (baseRect.Height - size.Height) / 2 - size.Top;
                    break;
                case VerticalPositionType.Bottom:
                case VerticalPositionType.Outside:
                    y = baseRect.Top + baseRect.Height - size.Height - size.Top;
                    break;
                default:
                    y = baseRect.Top + v.Value;
                    break;
            }
            // Wrapping shapes are pulled back inside the cell or page; right and bottom are
            // checked first, so an oversized shape ends up aligned to the left and top edges.
            if (hasWrapping)
            {
                if (state.TableCell != null || state.Page != null)
                {
                    //If we go beyond the parent frame, hold it inside the frame.
                    var parentBounds = state.TableCell != null ? state.TableCell.GetRelativeBounds(p => p is Page) : state.Page.Bounds;
                    if (x + size.Left + size.Width > parentBounds.Right)
                        x = parentBounds.Right - size.Width - size.Left;
                    if (x + size.Left < parentBounds.Left)
                        x = parentBounds.Left - size.Left;
                    if (y + size.Top + size.Height > parentBounds.Bottom)
                        y = parentBounds.Bottom - size.Height - size.Top;
                    if (y + size.Top < parentBounds.Top)
                        y = parentBounds.Top - size.Top;
                }
            }
            // The stored bounds hold the origin used for drawing, while the wrap bounds below add
            // the geometry offset to cover the visible shape.
            _floatingBounds = new Rectangle(x, y, size.Width, size.Height);
            //Wrap text around if needed.
            if (hasWrapping && state.TextWrapping != null)
            {
                // A shape that is already registered only compares its new position with the
                // stored one; a difference asks for another layout pass without updating the
                // entry.
                if (textWrapItem != null)
                {
                    r = textWrapItem.FloatingBounds;
                    if (r == _floatingBounds)
                        return FormatResult.DoneAndContinue;
                    return FormatResult.NeedRestart;
                }
                item = new TextWrapItem();
                item.FloatingBounds = _floatingBounds.Value;
                item.WrapBounds = new Rectangle(x + size.Left, y + size.Top, size.Width, size.Height);
                // Through and Tight wrapping also store the outline polygons, moved to the final
                // origin, for contour wrapping.
                if (layout.WrappingStyle == WrappingStyle.Through || layout.WrappingStyle == WrappingStyle.Tight)
                {
                    item.WrapPolygons = geoRend.GetPolygons(new Matrix(x, y));
                }
                state.TextWrapping.Add(_shape, item);
                // A first registration always forces a restart so that text laid out earlier can
                // flow around the new area.
                return FormatResult.NeedRestart;
            }
            return FormatResult.DoneAndContinue;
        }
        /// <summary>
        /// Draws this frame.
        /// </summary>
        /// <param name="renderer">Renderer to use.</param>
        /// <param name="state">Current rendering state.</param>
        /// <param name="matrix">Transformation matrix.</param>
        public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
        {
            // Frames that Format has not positioned yet draw nothing.
            if (_floatingBounds == null)
                return;

            // The shape flag and the translation are applied to clones of the incoming state and
            // matrix.
            state = state.Clone();
            state.IsShape = true;
            matrix = matrix.Clone();
            matrix.Translate(_floatingBounds.Value.Left, _floatingBounds.Value.Top);

            _shape.Render(renderer, state, _shape.Layout.Size, matrix);
        }
    }
}
