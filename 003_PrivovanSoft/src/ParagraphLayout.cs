/*
 * Lays out one document paragraph as a stack of BlockContainer lines, positions it in its parent
 * group, and draws its shading, borders, bar tabs and revision bar. GetPlacement is the main entry
 * point. It works out which borders merge with neighbouring paragraphs, computes space before and
 * after, places the box in the normal flow or as a positioned frame, then appends lines until one
 * no longer fits and applies keep-together and widow rules. ArrangeFrame ends most placements by
 * fixing the height. The borders, padding, join flags and frameBounds fields are written during
 * placement and read by Render, so Render relies on GetPlacement having run first.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using Drawing = PrivovanSoft.Document.Drawing;
using Tables = PrivovanSoft.Document.Tables;
using CustomMarkups = PrivovanSoft.Document.CustomMarkups;

/// <summary>
/// Layout node for one Paragraph; GetPlacement appends its BlockContainer line children one at a
/// time.
/// </summary>
internal sealed class ParagraphLayout : ElementGroup
{
    private readonly Paragraph paragraph;

    /// <summary>
    /// Box of a framed paragraph whose FloatLock already existed, saved at the end of GetPlacement
    /// before Bounds is collapsed to zero size in the flow; Render puts it back into Bounds.
    /// </summary>
    private Drawing.Rectangle frameBounds;

    private ParagraphStyle2 style;

    private Padding padding;

    /// <summary>
    /// Read by Render as 0 left, 1 top, 2 right, 3 bottom; GetPlacement copies entry 4 into the
    /// bottom slot when joining the next paragraph. GetPlacement and ArrangeFrame overwrite entries
    /// in place, and ArrangeFrame can replace the whole array.
    /// </summary>
    private SingleBorder[] borders;

    /// <summary>
    /// Set when the previous sibling paragraph has the same borders and indents; Render then starts
    /// the box at 0 instead of above the top padding, so the shading runs into the neighbour.
    /// </summary>
    private bool joinedTop;

    /// <summary>
    /// Set when the next sibling paragraph has the same borders and indents; Render then extends
    /// the box to the full height instead of stopping at the bottom border.
    /// </summary>
    private bool joinedBottom;

    public ParagraphLayout(ElementGroup parent, Paragraph paragraph, PaginationContext context)
        : base(parent)
    {
        this.paragraph = paragraph;
        // Resolved once per layout through the shared cache keyed by the paragraph format and the
        // context's character styles.
        style = FormatExtensions.GetCachedFormat<ParagraphStyle2>(paragraph.ParagraphFormat, context.CharacterStyles);
        borders = FormatExtensions.GetCachedBorders(paragraph.ParagraphFormat.Borders, context.BorderMap);
        joinedTop = (joinedBottom = false);
    }

    public override Element GetElement()
    {
        return paragraph;
    }

    public ParagraphStyle2 GetStyle()
    {
        return style;
    }

    /// <summary>
    /// A paragraph counts as continued only when PreviousInGroup() exists and itself reports
    /// continued; with no previous node the answer is false.
    /// </summary>
    public override bool IsContinued()
    {
        if (PreviousInGroup() != null)
        {
            return PreviousInGroup().IsContinued();
        }
        return false;
    }

    public bool HasLines()
    {
        // True when any descendant line has content. Every descendant is cast to BlockContainer,
        // so a descendant of any other type would make the cast fail.
        return Descendants().Cast<BlockContainer>().Any((BlockContainer _) => _.HasContent());
    }

    public bool IsSameFrame(Element element)
    {
        Paragraph other = element as Paragraph;
        // Two paragraphs share a frame only when both are framed and the horizontal value,
        // vertical value and width are exactly equal. Anchors and heights are not compared, and a
        // null or non-Paragraph element gives false.
        if (other != null && paragraph.FrameFormat.IsFrame && other.FrameFormat.IsFrame && other.FrameFormat.HorizontalPosition.Value == paragraph.FrameFormat.HorizontalPosition.Value && other.FrameFormat.VerticalPosition.Value == paragraph.FrameFormat.VerticalPosition.Value && other.FrameFormat.Size.Width == paragraph.FrameFormat.Size.Width)
        {
            return true;
        }
        return false;
    }

    public override Padding GetPadding()
    {
        return padding;
    }

    public override void SetPadding(Padding value)
    {
        padding = value;
    }

    public SingleBorder[] GetBorders()
    {
        return borders;
    }

    /// <summary>
    /// Updates float bookkeeping for the footnote markers among this paragraph's children after
    /// placement, so footnotes referenced here can be placed on the same page.
    /// </summary>
    public void ApplyNoteLayout(PaginationContext context)
    {
        foreach (FootnoteMarker item in EnumerateChildren2(false).Where((LayoutNode _) => _ is FootnoteMarker))
        {
            // A wrapped floating shape only has its existing FloatLock marked Placed; footnote
            // handling below is skipped for it.
            if (item is FloatingShapeElement shape && shape.IsTextWrapped() && context.Renderer != null)
            {
                if (context.Renderer.TryGetValue(((LayoutNode)item).GetElement() as Drawing.ShapeBase, out FloatLock floatLock))
                {
                    floatLock.State = FloatState.Placed;
                }
            }
            else if (item.IsInNote())
            {
                // The marker's element is assumed to sit directly inside a Note, so the direct
                // cast of its parent must succeed.
                Note note = (Note)((LayoutNode)item).GetElement().Parent;
                if (note.NoteType == NoteType.Footnote)
                {
                    // Finds the first float item whose source is this exact note; when none is
                    // found the marker is ignored.
                    FloatItem floatItem = context.Lines.FirstOrDefault((FloatItem _) => _.Source.Note == note);
                    if (floatItem != null)
                    {
                        // In keep-together mode the item is flagged pending, and if this
                        // paragraph's bottom, measured against the page, reaches the body's top
                        // edge, it is left unplaced for now.
                        if (context.KeepTogether)
                        {
                            floatItem.Pending = true;
                            Drawing.Rectangle rectangle = GetAbsoluteBounds((ElementGroup _) => _ is PageLayout);
                            if (rectangle.Bottom >= context.Layout.GetBody().Bounds.Top)
                            {
                                continue;
                            }
                        }
                        // Only an item still in the None state moves to Placed, so a state set
                        // earlier is kept.
                        if (floatItem.State == FloatState.None)
                        {
                            floatItem.State = FloatState.Placed;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finishes a placement by setting the final height. A paragraph with lines and still continued
    /// loses its bottom border and bottom padding. An empty paragraph is collapsed to zero height
    /// with no borders, joins or padding.
    /// </summary>
    public void ArrangeFrame(PaginationContext context)
    {
        if (HasLines())
        {
            if (IsContinued())
            {
                borders[3] = SingleBorder.None;
                padding = new Padding(padding.Left, padding.Top, padding.Right, 0.0);
            }
            // The height is the bottom of PreviousInGroup() plus the bottom padding, so the space
            // after and bottom border distance end up inside the box.
            Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, PreviousInGroup().Bounds.Bottom + GetPadding().Bottom);
        }
        else
        {
            // A fresh array of the same length with default entries, so indexing by 0 to 4 in
            // Render still works.
            borders = new SingleBorder[borders.Length];
            joinedTop = (joinedBottom = false);
            padding = new Padding(0.0);
            Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, 0.0);
        }
        // In dirty mode the box widens to the rightmost line edge; for example width 100 with a
        // line whose right edge is 130 gives width 130.
        if (context.IsDirty)
        {
            double width = Bounds.Width;
            foreach (BlockContainer item in Descendants())
            {
                width = Math.Max(width, item.Bounds.Right);
            }
            Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, width, Bounds.Height);
        }
    }

    /// <summary>
    /// Compares effective indents: the left edge is min(left, left + first line), so a hanging
    /// indent counts. Left 36 with first line -18 gives 18. Both values must match exactly as
    /// doubles.
    /// </summary>
    private bool HasSameIndents(Paragraph other, PaginationContext context)
    {
        ParagraphStyle2 otherStyle = FormatExtensions.GetCachedFormat<ParagraphStyle2>(other.ParagraphFormat, context.CharacterStyles);
        double left = Math.Min(style.LeftIndent.Value, style.LeftIndent.Value + style.FirstLineIndent.Value);
        double right = style.RightIndent.Value;
        double otherLeft = Math.Min(otherStyle.LeftIndent.Value, otherStyle.LeftIndent.Value + otherStyle.FirstLineIndent.Value);
        double otherRight = otherStyle.RightIndent.Value;
        if (left == otherLeft && right == otherRight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Paragraphs where neither side has any border never count as the same, so unbordered
    /// neighbours never merge. Otherwise every slot is compared in order, which assumes both arrays
    /// have the same length.
    /// </summary>
    private bool HasSameBorders(Paragraph other, PaginationContext context)
    {
        SingleBorder[] array = FormatExtensions.GetCachedBorders(paragraph.ParagraphFormat.Borders, context.BorderMap);
        SingleBorder[] array2 = FormatExtensions.GetCachedBorders(other.ParagraphFormat.Borders, context.BorderMap);
        if (array.All((SingleBorder _) => _.Style == BorderStyle.None) && array2.All((SingleBorder _) => _.Style == BorderStyle.None))
        {
            return false;
        }
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != array2[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Space below the paragraph. Contextual spacing with the same style as the next paragraph
    /// gives 0. Auto spacing gives 14 or 5 depending on the document setting, except 0 when the
    /// next block is the next paragraph and both are list items, or when there is no next block.
    /// The last paragraph uses the explicit value unless auto is set, which gives 0.
    /// </summary>
    private double GetSpaceAfter()
    {
        Paragraph nextParagraph = paragraph.GetNextParagraph(false);
        if (nextParagraph != null)
        {
            if (GetStyle().ContextualSpacing.Value && nextParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
            {
                return 0.0;
            }
            if (GetStyle().SpaceAfterAuto.Value)
            {
                double num = (paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14.0 : 5.0);
                Block block = paragraph.GetNextBlock(false);
                if (block != null && (block != nextParagraph || !paragraph.ListFormat.IsList || !nextParagraph.ListFormat.IsList))
                {
                    return num;
                }
                return 0.0;
            }
            return GetStyle().SpaceAfter.Value;
        }
        if (!GetStyle().SpaceAfterAuto.Value)
        {
            return GetStyle().SpaceAfter.Value;
        }
        return 0.0;
    }

    /// <summary>
    /// Space above the paragraph. It is collapsed against the previous paragraph's space after, so
    /// only the excess is added, because that space is already counted below the previous box.
    /// </summary>
    private double GetSpaceBefore()
    {
        Paragraph previousParagraph = paragraph.GetPreviousParagraph(false);
        if (previousParagraph != null)
        {
            if (GetStyle().ContextualSpacing.Value && previousParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
            {
                return 0.0;
            }
            Block block = paragraph.GetPreviousBlock(false);
            double num = (paragraph.Document.Settings.UseHtmlParagraphAutoSpacing ? 14.0 : 5.0);
            // After a table, or with no previous block, nothing is collapsed. The explicit value
            // is used unless auto is set, in which case a table gives the auto amount and no block
            // gives 0.
            if (block == null || block is Tables.Table)
            {
                if (!GetStyle().SpaceBeforeAuto.Value)
                {
                    return GetStyle().SpaceBefore.Value;
                }
                if (block == null)
                {
                    return 0.0;
                }
                return num;
            }
            // Auto spacing between two list paragraphs is 0 on both sides, so consecutive list
            // items only get their explicit spacing.
            double before = (GetStyle().SpaceBeforeAuto.Value ? ((paragraph.ListFormat.IsList && previousParagraph.ListFormat.IsList) ? 0.0 : num) : GetStyle().SpaceBefore.Value);
            // The previous paragraph's style is resolved directly through GetResolvedFormat rather
            // than the cache.
            ParagraphStyle2 previousStyle = (ParagraphStyle2)previousParagraph.ParagraphFormat.GetResolvedFormat();
            double previousAfter = (previousStyle.SpaceAfterAuto.Value ? ((previousParagraph.ListFormat.IsList && paragraph.ListFormat.IsList) ? 0.0 : num) : previousStyle.SpaceAfter.Value);
            // Only the excess over the previous space after is kept, never negative. Before 12
            // with previous after 8 gives 4; before 6 with previous after 10 gives 0.
            return Math.Max(0.0, before - previousAfter);
        }
        if (!GetStyle().SpaceBeforeAuto.Value)
        {
            return GetStyle().SpaceBefore.Value;
        }
        return 0.0;
    }

    public override LayoutResult GetPlacement(PaginationContext context)
    {
        FloatLock floatLock = null;
        // An empty paragraph that ends a section other than the last, with wrapping allowed and no
        // pager, becomes a zero-height box under the previous node, so it takes up no space.
        if (context.AllowWrap && context.Pager == null && context.CurrentSection.NextSibling != null && !paragraph.HasContent(false) && paragraph.GetNextBlock(true) == null)
        {
            double top;
            if (((LayoutNode)this).PreviousInGroup() != null)
            {
                top = ((LayoutNode)this).PreviousInGroup().Bounds.Bottom;
            }
            else
            {
                top = 0.0;
            }
            Bounds = new Drawing.Rectangle(0.0, top, Group().Bounds.Width, 0.0);
            return LayoutResult.Done;
        }
        // A first part that has page break before, with wrapping allowed and no floats, detaches
        // itself and returns NewPage instead of placing any lines.
        if (!context.HasFloats && context.AllowWrap && GetStyle().PageBreakBefore.Value && IsFirstPart())
        {
            Remove();
            return LayoutResult.NewPage;
        }
        // An empty trailing paragraph after a table in a rotated cell, with no fields or inline
        // content controls, is skipped with Continue and gets no lines.
        if (Group() is RotatedTableCell && ((LayoutNode)this).PreviousInGroup() != null && ((LayoutNode)this).PreviousInGroup() is TableLayout && paragraph.GetNextBlock(true) == null && !paragraph.HasContent(false) && !paragraph.Inlines.Any((Inline _) => _ is Field || _ is CustomMarkups.InlineContentControl))
        {
            return LayoutResult.Continue;
        }
        // Later parts of a split paragraph drop the top border, because it was already drawn on
        // the first part.
        if (!IsFirstPart())
        {
            borders[1] = SingleBorder.None;
        }
        else if (paragraph.PreviousSibling is Paragraph)
        {
            Paragraph previousParagraph = (Paragraph)paragraph.PreviousSibling;
            // Matching borders and indents with the previous sibling merge the two boxes: the top
            // border is dropped and Render closes the gap.
            if (HasSameBorders(previousParagraph, context) && HasSameIndents(previousParagraph, context))
            {
                borders[1] = SingleBorder.None;
                joinedTop = true;
            }
        }
        if (paragraph.NextSibling is Paragraph)
        {
            Paragraph nextParagraph = (Paragraph)paragraph.NextSibling;
            if (HasSameBorders(nextParagraph, context) && HasSameIndents(nextParagraph, context))
            {
                // When joined with the next paragraph, the bottom slot takes entry 4. Otherwise
                // entry 4 is cleared, so it never carries over into the bottom border.
                borders[3] = borders[4];
                joinedBottom = true;
            }
            else
            {
                borders[4] = SingleBorder.None;
            }
        }
        else
        {
            borders[4] = SingleBorder.None;
        }
        double spaceBefore = 0.0;
        // Space before applies only to the first part, and only when the node has a group
        // predecessor, has no predecessor at all, has a page break before, or is laid out under a
        // pager.
        if (IsFirstPart() && (((LayoutNode)this).PreviousInGroup() != null || Previous() == null || (context.AllowWrap && GetStyle().PageBreakBefore.Value) || context.Pager != null))
        {
            // The top border's line width and distance are added so the text clears the border.
            // Before 6, width 0.5 and distance 4 give 10.5.
            spaceBefore = GetSpaceBefore() + borders[1].GetLineWidth() + borders[1].GetDistance();
        }
        double spaceAfter = GetSpaceAfter() + borders[3].GetLineWidth() + borders[3].GetDistance();
        padding = new Padding(0.0, spaceBefore, 0.0, spaceAfter);
        // A framed paragraph outside any shape and without a pager is positioned from its
        // FloatLock or its frame format instead of the flow.
        if (paragraph.FrameFormat.IsFrame && context.Pager == null && !GetElement().Ancestors(false).Any((Element _) => _ is Drawing.Shape))
        {
            if (context.Renderer != null && context.Renderer.TryGetValue(paragraph, out floatLock) && floatLock.State == FloatState.Deferred)
            {
                // A frame whose lock is deferred does not fit here.
                return LayoutResult.NoFit;
            }
            if (floatLock == null)
            {
                // Consecutive paragraphs of the same frame stack directly below the box recorded
                // for the previous one.
                if (((LayoutNode)this).PreviousInGroup() != null && IsSameFrame(((LayoutNode)this).PreviousInGroup().GetElement()) && context.Renderer != null && context.Renderer.TryGetValue(((LayoutNode)this).PreviousInGroup().GetElement() as Paragraph, out FloatLock previousLock) && previousLock.State != FloatState.Deferred)
                {
                    Bounds = new Drawing.Rectangle(previousLock.Bounds.Left, previousLock.Bounds.Bottom, previousLock.Bounds.Width, 0.0);
                }
                else
                {
                    // Each anchor test can override the earlier ones in order: column, paragraph,
                    // margin, page.
                    double left = 0.0;
                    double top = 0.0;
                    HorizontalPosition horizontalPosition = paragraph.FrameFormat.HorizontalPosition;
                    VerticalPosition verticalPosition = paragraph.FrameFormat.VerticalPosition;
                    if (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Column)
                    {
                        left = horizontalPosition.Value;
                    }
                    if (verticalPosition.RelativeTo == VerticalPositionAnchor.Paragraph)
                    {
                        if (((LayoutNode)this).PreviousInGroup() != null)
                        {
                            top = ((LayoutNode)this).PreviousInGroup().Bounds.Bottom;
                        }
                        else
                        {
                            top = 0.0;
                        }
                        top += verticalPosition.Value;
                    }
                    if (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Margin)
                    {
                        left = horizontalPosition.Value;
                    }
                    if (verticalPosition.RelativeTo == VerticalPositionAnchor.Margin)
                    {
                        top = verticalPosition.Value;
                    }
                    if (horizontalPosition.RelativeTo == HorizontalPositionAnchor.Page)
                    {
                        // Page-anchored values are turned into margin coordinates by subtracting
                        // the layout padding; a value of 100 with 72 left padding gives 28.
                        left = horizontalPosition.Value - context.Layout.GetPadding().Left;
                    }
                    if (verticalPosition.RelativeTo == VerticalPositionAnchor.Page)
                    {
                        top = verticalPosition.Value - context.Layout.GetPadding().Top;
                    }
                    Drawing.Size size = paragraph.FrameFormat.Size;
                    Bounds = new Drawing.Rectangle(left, top, size.Width, size.Height);
                }
            }
            else
            {
                // A frame that was already registered reuses its recorded box and is marked
                // Placed.
                floatLock.State = FloatState.Placed;
                Bounds = floatLock.Bounds;
            }
        }
        else
        {
            double top;
            if (((LayoutNode)this).PreviousInGroup() != null)
            {
                top = ((LayoutNode)this).PreviousInGroup().Bounds.Bottom;
            }
            else
            {
                top = 0.0;
            }
            // Flow placement: for right-to-left the right indent becomes the left edge, otherwise
            // the effective left indent. In a group 468 wide with left 36, first line -18 and
            // right 0, left is 18 and width 450.
            double left = (GetStyle().Bidi.Value ? GetStyle().RightIndent.Value : Math.Min(style.LeftIndent.Value, style.LeftIndent.Value + style.FirstLineIndent.Value));
            // A finished context gets a zero-size box at the flow position.
            if (context.IsFinished)
            {
                Bounds = new Drawing.Rectangle(left, top, 0.0, 0.0);
            }
            else
            {
                double right;
                if (!GetStyle().Bidi.Value)
                {
                    right = Group().Bounds.Width - GetStyle().RightIndent.Value;
                }
                else
                {
                    right = Group().Bounds.Width - Math.Min(style.LeftIndent.Value, style.LeftIndent.Value + style.FirstLineIndent.Value);
                }
                Bounds = new Drawing.Rectangle(left, top, Math.Max(0.0, right - left), 0.0);
            }
        }
        // Lines are laid out with a cloned context, so the frame flags set below do not reach the
        // caller's context.
        PaginationContext lineContext = context.Clone();
        Drawing.Rectangle initialBounds = Bounds;
        bool lastLineIncomplete = false;
        int lineCount = 0;
        if (paragraph.FrameFormat.IsFrame && context.Pager == null && !GetElement().Ancestors(false).Any((Element _) => _ is Drawing.Shape))
        {
            // Frame lines may not overflow. A frame with zero width is flagged dirty so
            // ArrangeFrame widens it to fit its lines.
            lineContext.IsLocked = true;
            lineContext.AllowOverflow = false;
            if (paragraph.FrameFormat.Size.Width == 0.0)
            {
                lineContext.IsDirty = true;
            }
        }
        LayoutResult result;
        // Each pass appends a new line, lets it take inlines, then asks FindBreak where to split;
        // Continue means more inlines remain.
        do
        {
            BlockContainer line = new BlockContainer(this);
            AppendChild(line);
            lineContext.Inlines = paragraph.Inlines;
            result = line.GetPlacement(lineContext);
            // When the first line does not fit, the paragraph fails as a whole unless
            // keep-together is set, in which case the box is reset and the break step still runs.
            if (result == LayoutResult.NoFit && lineCount == 0)
            {
                if (!context.KeepTogether)
                {
                    return LayoutResult.NoFit;
                }
                Bounds = initialBounds;
            }
            // The second argument is true when the line overflowed and either keep-together is off
            // or earlier lines are already placed.
            LayoutResult breakResult = line.FindBreak(context, result == LayoutResult.NoFit && (!context.KeepTogether || lineCount > 0));
            if (breakResult == LayoutResult.Stop)
            {
                return breakResult;
            }
            if (breakResult == LayoutResult.NoFit || result == LayoutResult.NoFit)
            {
                if (lineCount == 0 && !context.KeepTogether)
                {
                    return LayoutResult.NoFit;
                }
                // The line that did not fit is removed when others remain, noting whether it
                // reported IsContinued for the widow rules below.
                if (lineCount > 0)
                {
                    lastLineIncomplete = line.IsContinued();
                    line.Remove();
                }
                result = LayoutResult.NoFit;
                break;
            }
            lineCount++;
        }
        while (result == LayoutResult.Continue);
        if (result == LayoutResult.NoFit)
        {
            // Under keep-together, up to two lines are accepted as they are.
            if (lineCount <= 2 && context.KeepTogether)
            {
                ArrangeFrame(context);
                return LayoutResult.Done;
            }
            // Keep lines together without keep-together moves the whole paragraph on.
            if (GetStyle().KeepLinesTogether.Value && !context.KeepTogether)
            {
                return LayoutResult.NoFit;
            }
            if (GetStyle().WidowControl.Value)
            {
                // Widow control rejects a split that leaves one line here, or two where the
                // dropped line was continued.
                if (lineCount == 1 || (lineCount == 2 && lastLineIncomplete))
                {
                    return LayoutResult.NoFit;
                }
                if (lineCount > 2 && lastLineIncomplete)
                {
                    // With more than two lines and a continued dropped line, the node from
                    // PreviousInGroup() is also removed, so one more line moves to the next part.
                    PreviousInGroup().Remove();
                }
            }
            ArrangeFrame(context);
            return LayoutResult.Done;
        }
        ArrangeFrame(context);
        if (context.Renderer != null && floatLock == null && paragraph.FrameFormat.IsFrame && context.Pager == null)
        {
            if (paragraph.FrameFormat.Size.Width == 0.0)
            {
                // A zero-width frame takes the rightmost edge of its lines as its width.
                double width = Descendants().Max((LayoutNode _) => _.Bounds.Right);
                Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, width, Bounds.Height);
            }
            FloatLock newLock = new FloatLock();
            newLock.Bounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height);
            // The lock records the frame box and its bounds relative to the page or header/footer,
            // for later lookups by this paragraph.
            newLock.PageBounds = GetAbsoluteBounds((ElementGroup _) => _ is PageLayout || _ is HeaderFooterContainer);
            context.Renderer.Add(paragraph, newLock);
            // Another paragraph of the same frame follows, so layout continues and it stacks under
            // this one.
            if (IsSameFrame(paragraph.NextSibling))
            {
                return LayoutResult.Continue;
            }
            PageLayout page = EnumerateNext(false).FirstOrDefault((LayoutNode _) => _ is PageLayout) as PageLayout;
            double offset = 0.0;
            // When the frame passes the page bottom, the overflow is capped by the first frame
            // paragraph's top. For page height 700 and bottom 730 the offset is 30; with a first
            // top of 20 it becomes 20.
            if (page.Bounds.Height < Bounds.Bottom)
            {
                offset = Bounds.Bottom - page.Bounds.Height;
                Paragraph framed = paragraph;
                while (IsSameFrame(framed.PreviousSibling))
                {
                    framed = framed.PreviousSibling as Paragraph;
                }
                context.Renderer.TryGetValue(framed, out newLock);
                offset = Math.Min(offset, newLock.Bounds.Top);
                framed = paragraph;
                // Walks from this paragraph back through same-frame siblings. Each lock's top
                // moves up by the offset and its height grows by the same amount, so its bottom
                // stays put.
                do
                {
                    context.Renderer.TryGetValue(framed, out newLock);
                    newLock.Bounds = new Drawing.Rectangle(newLock.Bounds.Left, newLock.Bounds.Top - offset, newLock.Bounds.Width, newLock.Bounds.Height + offset);
                    newLock.PageBounds = new Drawing.Rectangle(newLock.PageBounds.Left, newLock.PageBounds.Top - offset, newLock.PageBounds.Width, newLock.PageBounds.Height + offset);
                    framed = framed.PreviousSibling as Paragraph;
                }
                while (IsSameFrame(framed));
            }
            return LayoutResult.Stop;
        }
        // An already placed frame keeps its real box in frameBounds and leaves a zero-size box in
        // the flow.
        if (context.Renderer != null && floatLock != null && paragraph.FrameFormat.IsFrame && context.Pager == null)
        {
            frameBounds = new Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height);
            double top;
            if (((LayoutNode)this).PreviousInGroup() != null)
            {
                top = ((LayoutNode)this).PreviousInGroup().Bounds.Bottom;
            }
            else
            {
                top = 0.0;
            }
            Bounds = new Drawing.Rectangle(0.0, top, 0.0, 0.0);
        }
        if (result == LayoutResult.Done)
        {
            // When the box reaches the group's bottom, a following empty final paragraph still
            // gets Continue so it can collapse; otherwise Done. Boxes above the bottom return
            // Continue.
            if (!context.IsLocked && Bounds.Bottom >= Group().Bounds.Height)
            {
                Paragraph nextParagraph;
                if ((nextParagraph = paragraph.GetNextBlock(true) as Paragraph) != null && context.Pager == null && nextParagraph.GetNextBlock(true) == null && !nextParagraph.HasContent(false))
                {
                    return LayoutResult.Continue;
                }
                return LayoutResult.Done;
            }
            return LayoutResult.Continue;
        }
        return result;
    }

    /// <summary>
    /// Strokes one border segment. Nil, None, empty colour or zero width draw nothing, and auto
    /// colour becomes black.
    /// </summary>
    public static void DrawBorder(Canvas canvas, Matrix matrix, Drawing.Point[] points, SingleBorder border)
    {
        if (border.Style != BorderStyle.Nil && border.Style != BorderStyle.None && !border.Color.IsEmpty && border.GetLineWidth() != 0.0)
        {
            Drawing.Pen pen = new Drawing.Pen(border.Color.IsAuto ? Color.Black : border.Color);
            pen.Width = border.GetLineWidth();
            switch (border.Style)
            {
                case BorderStyle.Dotted:
                    pen.DashStyle = Drawing.LineDashStyle.Dot;
                    break;
                case BorderStyle.Dashed:
                    pen.DashStyle = Drawing.LineDashStyle.Dash;
                    break;
                case BorderStyle.DotDash:
                // Both dash-dot variants are drawn with the same dash pattern; any style not
                // listed is drawn solid.
                case BorderStyle.DashDotStroked:
                    pen.DashStyle = Drawing.LineDashStyle.DashDot;
                    break;
                case BorderStyle.DotDotDash:
                    pen.DashStyle = Drawing.LineDashStyle.DashDotDot;
                    break;
                default:
                    pen.DashStyle = Drawing.LineDashStyle.Solid;
                    break;
            }
            canvas.DrawPath(points, pen, null, matrix);
        }
    }

    public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
    {
        if (paragraph.FrameFormat.IsFrame && options.Container == null && !GetElement().Ancestors(false).Any((Element _) => _ is Drawing.Shape))
        {
            // A frame draws at the box saved in frameBounds, not at the zero-size box it keeps in
            // the flow.
            Bounds = frameBounds;
        }
        matrix = matrix.Clone();
        matrix.Translate(Bounds.Left, Bounds.Top);
        SingleBorder leftBorder = GetBorders()[0];
        SingleBorder topBorder = GetBorders()[1];
        SingleBorder rightBorder = GetBorders()[2];
        SingleBorder bottomBorder = GetBorders()[3];
        // Left and right edges sit outside the box by the border spacing plus line width.
        double left = -leftBorder.Spacing - leftBorder.GetLineWidth();
        double right = Bounds.Width + rightBorder.Spacing + rightBorder.GetLineWidth();
        // A joined top starts at 0 so the shading meets the previous paragraph; otherwise the
        // border sits inside the space before. Padding 10.5, spacing 4 and width 0.5 give 6.
        double top = ((joinedTop && ((LayoutNode)this).PreviousInGroup() is ParagraphLayout) ? 0.0 : (GetPadding().Top - topBorder.Spacing - topBorder.GetLineWidth()));
        double bottom = ((joinedBottom && NextInGroup() is ParagraphLayout) ? Bounds.Height : (Bounds.Height - GetPadding().Bottom + bottomBorder.Spacing + bottomBorder.GetLineWidth()));
        Color backColor = GetStyle().BackColor.Value;
        if (!backColor.IsEmpty && !backColor.IsAuto)
        {
            // The shading is inset by the border widths so it does not paint under the border
            // lines.
            canvas.DrawPath(new Drawing.Point[4]
            {
                new Drawing.Point(left + leftBorder.GetLineWidth(), top),
                new Drawing.Point(right - rightBorder.GetLineWidth(), top),
                new Drawing.Point(right - rightBorder.GetLineWidth(), bottom - bottomBorder.GetLineWidth()),
                new Drawing.Point(left + leftBorder.GetLineWidth(), bottom - bottomBorder.GetLineWidth())
            }, null, new Drawing.Brush().SetSolid(backColor), matrix);
        }
        // Each border is stroked along its centreline, half a line width in from its outer edge.
        DrawBorder(canvas, matrix, new Drawing.Point[2]
        {
            new Drawing.Point(left + leftBorder.GetLineWidth() / 2.0, top),
            new Drawing.Point(left + leftBorder.GetLineWidth() / 2.0, bottom)
        }, leftBorder);
        DrawBorder(canvas, matrix, new Drawing.Point[2]
        {
            new Drawing.Point(left, top + topBorder.GetLineWidth() / 2.0),
            new Drawing.Point(right, top + topBorder.GetLineWidth() / 2.0)
        }, topBorder);
        DrawBorder(canvas, matrix, new Drawing.Point[2]
        {
            new Drawing.Point(right - rightBorder.GetLineWidth() / 2.0, top),
            new Drawing.Point(right - rightBorder.GetLineWidth() / 2.0, bottom)
        }, rightBorder);
        DrawBorder(canvas, matrix, new Drawing.Point[2]
        {
            new Drawing.Point(left, bottom - bottomBorder.GetLineWidth() / 2.0),
            new Drawing.Point(right, bottom - bottomBorder.GetLineWidth() / 2.0)
        }, bottomBorder);
        // Every bar tab draws a thin black vertical line at its position over the paragraph's full
        // height.
        foreach (TabStop item in paragraph.ParagraphFormat.Tabs.Where((TabStop _) => _.Alignment == TabStopAlignment.Bar))
        {
            Drawing.Point[] points = new Drawing.Point[2]
            {
                new Drawing.Point(item.Position, 0.0),
                new Drawing.Point(item.Position, Bounds.Height)
            };
            canvas.DrawPath(points, new Drawing.Pen(Color.Black)
            {
                Width = 0.5
            }, null, matrix);
        }
        if (options.SaveOptions.ShowRevisionLines && !options.IsHeaderFooter && !options.IsTextBox && (options.Container == null || options.Container.GetFormat().TextDirection == TextDirection.LeftToRight) && (paragraph.IsDeleteRevision || paragraph.IsInsertRevision || paragraph.IsMoveFromRevision || paragraph.IsMoveToRevision))
        {
            Drawing.Rectangle pageBounds = GetAbsoluteBounds((ElementGroup _) => _ is PageLayout);
            // The revision bar sits halfway into the page's left padding, converted to paragraph
            // coordinates by subtracting the paragraph's left offset on the page.
            double x = options.Page.GetPadding().Left / 2.0 - pageBounds.Left;
            Drawing.Point[] points = new Drawing.Point[2]
            {
                new Drawing.Point(x, 0.0),
                new Drawing.Point(x, Bounds.Height)
            };
            canvas.DrawPath(points, new Drawing.Pen(Color.Gray) { Width = 1.0 }, null, matrix);
        }
        // Children are drawn last, so text appears above shading and borders.
        base.Render(canvas, options, matrix);
    }

    /// <summary>
    /// Two parts can be attached when the last non-empty ParagraphLayout2 under each one's
    /// PreviousInGroup() line belongs after the same element. The node must be a ParagraphLayout,
    /// or the cast throws.
    /// </summary>
    public override bool CanAttach(LayoutNode node)
    {
        ParagraphLayout other = (ParagraphLayout)node;
        ParagraphLayout2 last = (PreviousInGroup() as BlockContainer).Descendants().Last((LayoutNode _) => (_ as ParagraphLayout2).HasChildren()) as ParagraphLayout2;
        ParagraphLayout2 otherLast = (other.PreviousInGroup() as BlockContainer).Descendants().Last((LayoutNode _) => (_ as ParagraphLayout2).HasChildren()) as ParagraphLayout2;
        if (last.PreviousInGroup().GetElement() == otherLast.PreviousInGroup().GetElement())
        {
            return true;
        }
        return false;
    }

    public override void LinkNext(LayoutNode node)
    {
        base.LinkNext(node);
        ParagraphLayout other = (ParagraphLayout)node;
        // After the base link, the previous line node is linked to the other part's first child so
        // the line chain runs across both parts.
        PreviousInGroup().LinkNext(other.FirstChild());
    }

    public override double GetRequiredWidth()
    {
        // Required width is the right edge plus the right indent, raised to the width of any
        // wrapped floating shape. Right 400, indent 20 and a 450-wide shape give 450.
        double width = Bounds.Right + GetStyle().RightIndent.Value;
        foreach (FloatingShapeElement item in EnumerateChildren2(false).Where((LayoutNode _) => _ is FloatingShapeElement && ((FloatingShapeElement)_).IsTextWrapped()))
        {
            width = Math.Max(width, (item.GetElement() as Drawing.ShapeBase).Layout.Size.Width);
        }
        return width;
    }

    public override string ToString()
    {
        // Joins the text of all descendant lines in order.
        return string.Concat(Descendants().OfType<BlockContainer>().Select((BlockContainer _) => _.ToString()));
    }
}
