/*
 * Lays out and paints one character of a line: a code point with its glyph placements, or an empty
 * run whose segments are null. ComputeLayout places the run after the first item with content from
 * GetChildren(false), applying kerning, spacing for style changes and soft-hyphen collapsing, then
 * reports whether it overflows the owner's width. RenderChildren fills the run's background, picks
 * a contrasting color when one is left automatic, and draws the glyphs. The character tests all
 * read the code point through Unlink.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextRun4 : LayoutItem2
{
    private readonly TextRun5 textRun;

    private readonly int rowIndex;

    private readonly int codePoint;

    private GlyphPlacement[] segments;
    private readonly BoxMetrics layout;

    public TextRun4(LayoutNode2 owner, PageRequest model, BoxMetrics layout, TextRun5 textRun, int rowIndex, int codePoint, GlyphPlacement[] segments, byte kind, EncodingKind encoding)
        : base(owner, model, kind, encoding)
    {
        this.textRun = textRun;

        this.rowIndex = rowIndex;
        this.codePoint = codePoint;

        SetSegments(segments);

        this.layout = layout;
    }

    public override TreeNode2 GetDefaultValue() => GetBounds();

    public TextRun5 GetBounds()
    {
        return textRun;
    }

    public int GetRowIndex()
    {
        return rowIndex;
    }

    public int GetPreviousSiblingInOwner()
    {
        return codePoint;
    }

    public int Unlink()
    {
        // Returns -1 for an empty run, or when FindPrevious finds an empty run, so the character
        // tests that go through Unlink all see -1.
        if (!HasContent() || FindPrevious() != null)
        {
            return -1;
        }

        return GetPreviousSiblingInOwner();
    }

    public IEnumerable<int> GetSegmentIndices()
    {
        if (!HasContent())
        {
            return Array.Empty<int>();
        }

        // Every node from GetRoots(true) must be a TextRun4, because the cast throws otherwise.
        return from run in GetRoots(true).Cast<TextRun4>()
            select run.GetPreviousSiblingInOwner();
    }

    public GlyphPlacement[] GetSegments()
    {
        return segments;
    }

    public void SetSegments(GlyphPlacement[] segments)
    {
        this.segments = segments;
    }

    public bool IsSingleFullSegment()
    {
        // Kerning in ComputeLayout applies only when both neighbouring runs pass this test.
        return GetSegments().Length == 1 && GetVisualModel().TimeoutSeconds.Value > 0.0 && GetVisualModel().LoadFactor.Value >= GetVisualModel().TimeoutSeconds.Value;
    }

    public override LinkedNode FindPrevious()
    {
        // Walks GetLeaves(false) across empty runs and ContainerElement nodes and returns the
        // first empty run among them; a run with content at the start gives null.
        TextRun4 run = GetLeaves(false).TakeWhile((LinkedNode node) => (node is TextRun4 other && !other.HasContent()) || node is ContainerElement)
            .OfType<TextRun4>()
            .FirstOrDefault();
        if (run == null)
        {
            return null;
        }

        return run;
    }

    public override LinkedNode FindNext()
    {
        // Runs the same search as FindPrevious, but over GetChildren(false).
        TextRun4 run = GetChildren(false).TakeWhile((LinkedNode node) => (node is TextRun4 other && !other.HasContent()) || node is ContainerElement)
            .OfType<TextRun4>()
            .FirstOrDefault();
        if (run == null)
        {
            return null;
        }

        return run;
    }

    public override bool HasContent()
    {
        return GetSegments() != null;
    }

    public override bool IsStatic()
    {
        return TextIterators.IsSpace(Unlink());
    }

    public override bool IsVirtual()
    {
        return TextIterators.IsWhiteSpace(Unlink());
    }

    /// <summary>
    /// An empty run is unresolved, a soft hyphen with no next sibling in its owner is resolved,
    /// format controls stay unresolved, and any other character is unresolved only when its glyph
    /// advances add up to zero.
    /// </summary>
    public override bool IsNotResolved()
    {
        if (!HasContent())
        {
            return true;
        }

        if (TextIterators.IsSoftHyphen(Unlink()) && GetNextSiblingInOwner() == null)
        {
            return false;
        }

        if (!TextIterators.IsFormatControl(Unlink()))
        {
            return GetTotalWidth() == 0.0;
        }

        return true;
    }

    public bool IsDigit()
    {
        // Matches ASCII '0' to '9', so the -1 from Unlink is never a digit.
        return Unlink() >= 48 && Unlink() <= 57;
    }

    public double GetTotalWidth()
    {
        return GetSegments().Sum((GlyphPlacement segment) => segment.GetAdvance());
    }

    public override BoxMetrics GetLayout()
    {
        return layout;
    }

    public override LayoutResult ComputeLayout(DocumentState state)
    {
        // The first item from GetChildren(false) that is not a ContainerElement and has content is
        // the item this run is placed after.
        LayoutItem2 previous = (LayoutItem2)GetChildren(false).FirstOrDefault((LinkedNode node) => !(node is ContainerElement) && ((LinkedNode)(node as LayoutItem2)).HasContent());
        double totalWidth = GetTotalWidth();
        double removedWidth = 0.0;
        double left;
        if (previous != null)
        {
            // A soft hyphen before this run is collapsed to zero width, and its width is kept in
            // removedWidth so it can be restored if this run overflows.
            if (previous is TextRun4 hyphenRun && TextIterators.IsSoftHyphen(hyphenRun.Unlink()))
            {
                Bounds hyphenBounds = ((LinkedNode)previous).GetBounds();
                removedWidth = hyphenBounds.Width();
                previous.SetBounds(new Bounds(hyphenBounds.Left(), hyphenBounds.Top(), 0.0, hyphenBounds.Height()));
            }

            left = ((LinkedNode)previous).GetBounds().Right();

            if (IsSingleFullSegment() && previous is TextRun4 previousRun)
            {
                // Both runs need the same format, the same source by reference and equal top
                // spacing; the kerning for the glyph pair is then scaled by that spacing.
                if (previousRun.IsSingleFullSegment() && previousRun.GetFormat() == GetFormat() && (object)GetLayout().GetSource() == (object)previousRun.GetLayout().GetSource() &&
                    GetLayout().GetTopSpacing() == previousRun.GetLayout().GetTopSpacing())
                {
                    left += GetLayout().GetSource()
                                .GetKerning(previousRun.GetSegments()[0].GetGlyph(), GetSegments()[0].GetGlyph()) *
                            GetLayout().GetTopSpacing();
                }
            }

            // When the Storage value or the format differs between the two items, both Storage
            // widths are added as a gap.
            if (GetVisualModel().Storage != previous.GetVisualModel().Storage || previous.GetFormat() != GetFormat())
            {
                left += previous.GetVisualModel().Storage.Value.GetWidth() + GetVisualModel().Storage.Value.GetWidth();
            }
        }
        else
        {
            // With no item to follow, the run starts at its own Storage width.
            left = GetVisualModel().Storage.Value.GetWidth();
        }

        // The top is the negated outer width, the width adds Threshold to the glyph advances, and
        // the height is the right spacing.
        SetBounds(new Bounds(left, 0.0 - GetLayout().GetOuterWidth(), totalWidth + GetVisualModel().Threshold.Value, GetLayout().GetRightSpacing()));
        foreach (LinkedNode child in GetRoots(false))
        {
            Bounds bounds = ((LinkedNode)this).GetBounds();
            // Each node from GetRoots(false) is pinned at this run's left and top with zero width.
            child.SetBounds(new Bounds(bounds.Left(), bounds.Top(), 0.0, GetLayout().GetRightSpacing()));
        }

        // Tagged layout returns at once, so no overflow test runs and a collapsed hyphen stays at
        // zero width.
        if (state.isTagged)
        {
            return LayoutResult.PreRenderRes2;
        }

        double right = ((LinkedNode)this).GetBounds().Right() + GetVisualModel().Storage.Value.GetWidth();
        // Overflow allows a 0.05 tolerance: with owner width 100 and Storage width 1, a right edge
        // of 99 gives 100 and fits, while 99.1 gives 100.1 and returns PreRenderRes1.
        if (right - ((LinkedNode)GetOwner()).GetBounds().Width() >= 0.05)
        {
            if (removedWidth > 0.0)
            {
                Bounds previousBounds = ((LinkedNode)previous).GetBounds();
                previous.SetBounds(new Bounds(previousBounds.Left(), previousBounds.Top(), removedWidth, previousBounds.Height()));
            }

            return LayoutResult.PreRenderRes1;
        }

        return LayoutResult.PreRenderRes2;
    }

    public override void RenderChildren(RenderContext context, PaintState state, AffineMatrix transform)
    {
        if (IsNotResolved())
        {
            return;
        }

        Color value = GetVisualModel().CachePolicy.Value;
        // RefreshPolicy replaces CachePolicy when CachePolicy is transparent or auto, or when
        // RefreshPolicy itself is not transparent.
        if (value.IsTransparent() || value.IsAuto() || !GetVisualModel().RefreshPolicy.Value.IsTransparent())
        {
            value = GetVisualModel().RefreshPolicy.Value;
        }

        if (!value.IsTransparent() && !value.IsAuto())
        {
            Bounds bounds = ((LinkedNode)this).GetBounds();
            double ownerHeight = ((LinkedNode)GetOwner()).GetBounds().Height();
            // The fill spans the run's horizontal extent, from 0 to the owner's full height.
            context.FillPolygon(new Point2D[4]
            {
                new Point2D(bounds.Left(), 0.0),
                new Point2D(bounds.Right(), 0.0),
                new Point2D(bounds.Right(), ownerHeight),
                new Point2D(bounds.Left(), ownerHeight)
            }, null, (ChainBuilder)new ChainBuilder().ForkWith(value), transform);
        }

        if (state.Container != null && GetVisualModel().ExpiryPolicy.Value.IsAuto())
        {
            Color background = state.Container.GetStyle().BackgroundColor.GetValueOrDefault();
            if (!background.IsAuto() && !background.IsTransparent())
            {
                // Computes the WCAG relative luminance of the container background by linearizing
                // each channel and then weighting it. Pure blue gives 0.0722 and picks black,
                // while grey 50,50,50 gives about 0.032 and picks white.
                double r1 = background.GetRed() / 255.0;
                double r2 = r1 <= 0.03928
                    ? r1 / 12.92
                    : Math.Pow((r1 + 0.055) / 1.055, 2.4);

                double g1 = background.GetGreen() / 255.0;
                double g2 = g1 <= 0.03928
                    ? g1 / 12.92
                    : Math.Pow((g1 + 0.055) / 1.055, 2.4);

                double b1 = background.GetBlue() / 255.0;
                double b2 = b1 <= 0.03928
                    ? b1 / 12.92
                    : Math.Pow((b1 + 0.055) / 1.055, 2.4);

                double luminance = r2 * 0.2126 + g2 * 0.7152 + b2 * 0.0722;
                // The chosen color is written back into the visual model in place of the auto
                // value.
                GetVisualModel().ExpiryPolicy = luminance > 0.07 ? Color.Black : Color.White;
            }
        }

        AffineMatrix glyphTransform = transform.Clone();

        // Glyphs are shifted vertically by the owner's GetBounds value, minus RetryDelay and the
        // layout's extra space.
        glyphTransform.Translate(0.0, (GetOwner() as PageLayoutEngine).GetBounds() - GetVisualModel().RetryDelay.Value - GetLayout().GetExtraSpace());

        // Drawing starts at the run's left edge and passes the code points from GetSegmentIndices
        // along with the placements.
        context.DrawGlyphs(GetSegmentIndices().ToArray(), GetSegments(), GetVisualModel(), GetLayout(), glyphTransform, ((LinkedNode)this).GetBounds().Left(), GetFormat());
    }

    public override string ToString()
    {
        // Builds the text from the same code points used for drawing, so an empty run passes no
        // code points.
        return new string(TextIterators.ToCharSequence(GetSegmentIndices()).ToArray());
    }
}
