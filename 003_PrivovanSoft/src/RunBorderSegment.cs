/*
 * Holds the glyph segments for a run at a given offset and character index, and positions, hides
 * and draws them as a layout node. A segment has content only when its segment array is non-null,
 * and that test governs its leading index, char codes, hidden state and neighbor lookups.
 * ComputeLayout places the segment after the nearest following node with content, adding pair
 * kerning and border widths, then reports whether it crosses the group's width. Draw fills a
 * highlight or border band, may set the text style's back color from the page background, and
 * draws the glyphs through a shifted copy of the transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using Drawing = PrivovanSoft.Document.Drawing;

internal sealed class RunBorderSegment : FootnoteMarker
{
    private readonly Run run;
    private readonly int startOffset;
    /// <summary>
    /// Character code reported by GetLeadingIndex and compared against '0' to '9' in IsDigit.
    /// </summary>
    private readonly int index;
    /// <summary>
    /// Null marks a segment without content; HasContent tests exactly this field.
    /// </summary>
    private DashSegment[]? segments;
    private readonly BorderStyle3 borderStyle;

    public RunBorderSegment(ElementGroup group,
                          TextStyle style,
                          BorderStyle3 borderStyle, Run run, int startOffset, int index, DashSegment[]? segments, byte level, ElementFlags2 flags) : base(group, style, level, flags)
    {
        this.run = run;
        this.startOffset = startOffset;
        this.index = index;

        this.SetSegments(segments);
        this.borderStyle = borderStyle;
    }

    public override Element GetElement()
    {
        return this.GetRun();
    }

    /// <summary>
    /// Returns a <see cref="Run"/> object that defines a block of consecutive characters identical characteristics (size, color, and style).
    /// </summary>
    /// <returns><see cref="Run"/> object.</returns>
    public Run GetRun()
    {
        return this.run;
    }

    public int GetStartOffset()
    {
        return this.startOffset;
    }

    public int GetIndex()
    {
        return this.index;
    }

    /// <summary>
    /// Character of the element.
    /// </summary>
    /// <returns>Character</returns>
    public int GetLeadingIndex()
    {
        // Returns -1 when there is no content or when GetPrevious finds a content-less segment, so
        // the CharClass tests receive -1 instead of a real code in those cases.
        return !this.HasContent() || this.GetPrevious() != null ? -1 : this.GetIndex();
    }

    /// <summary>
    /// All chars of element.
    /// </summary>
    /// <returns>Chars</returns>
    public IEnumerable<int> GetCharCodes()
    {
        // Content-less segments yield no codes; otherwise there is one index per child enumerated
        // by EnumerateChildren(true).
        return !this.HasContent() ? Array.Empty<int>() : this.EnumerateChildren(true).Cast<RunBorderSegment>().Select(n1 => n1.GetIndex());
    }

    /// <summary>
    /// All glyphs of element.
    /// </summary>
    /// <returns>Glyphs</returns>
    public DashSegment[] GetSegments()
    {
        return this.segments!;
    }

    /// <summary>
    /// All glyphs of element.
    /// </summary>
    /// <param name="value">glyphs</param>
    public void SetSegments(DashSegment[]? value)
    {
        this.segments = value;
    }

    public bool HasSolidSegment()
    {
        // Requires exactly one segment, a positive Spacing and a Kerning of at least Spacing:
        // Spacing 2 with Kerning 2 passes, Kerning 1 does not. ComputeLayout adds pair kerning
        // only when both neighbors pass.
        return this.GetSegments().Length == 1 && this.GetTextStyle().Spacing!.Value > 0 && this.GetTextStyle().Kerning!.Value >= this.GetTextStyle().Spacing!.Value;
    }

    public override LayoutNode? GetPrevious()
    {
        // Scans descendants only while they are content-less segments or floating shapes and
        // returns the first such segment. A content-bearing node first in line stops the scan and
        // gives null.
        return this.EnumerateDescendants(false).TakeWhile(n0 => (n0 is RunBorderSegment n1 && !n1.HasContent()) || n0 is FloatingShapeElement).OfType<RunBorderSegment>().FirstOrDefault();
    }

    public override LayoutNode? GetNext()
    {
        // Same rule as GetPrevious, applied to EnumerateGroupNext.
        return this.EnumerateGroupNext(false).TakeWhile(n0 => (n0 is RunBorderSegment n1 && !n1.HasContent()) || n0 is FloatingShapeElement).OfType<RunBorderSegment>().FirstOrDefault();
    }

    public override bool HasContent()
    {
        return this.GetSegments() is not null;
    }

    public override bool IsSeparator()
    {
        return CharClass.IsSeparator(this.GetLeadingIndex());
    }

    public override bool IsPunctuation()
    {
        return CharClass.IsPunctuation(this.GetLeadingIndex());
    }

    public override bool IsHidden()
    {
        if (!this.HasContent())
        {
            return true;
        }

        // A space with no following node in the group is reported visible before the width test,
        // so a trailing space is kept even at width 0.
        if (CharClass.IsSpace(this.GetLeadingIndex()) && this.NextInGroup() is null)
        {
            return false;
        }

        return CharClass.IsControl(this.GetLeadingIndex()) || this.GetTotalWidth() == 0.0;
    }

    public bool IsDigit()
    {
        // Compares against the codes of '0' and '9', so -1 from GetLeadingIndex is never a digit.
        return this.GetLeadingIndex() >= '0' && this.GetLeadingIndex() <= '9';
    }

    /// <summary>
    /// The sum of the displayed glyph widths.
    /// </summary>
    public double GetTotalWidth()
    {
        return this.GetSegments().Sum(n1 => n1.GetWidth());
    }

    public override BorderStyle3 GetStyle()
    {
        return this.borderStyle;
    }

    public override LayoutResult ComputeLayout(PaginationContext context)
    {
        // Finds the nearest following node in the group that is not a floating shape and has
        // content; this segment is positioned relative to it.
        var n1 = (FootnoteMarker?)this.EnumerateGroupNext(false).FirstOrDefault(n0 => n0 is not FloatingShapeElement && (n0 as FootnoteMarker)!.HasContent());

        double num = 0.0;
        double num3;
        if (n1 != null)
        {
            // A following space is collapsed to zero width, and its old width is kept in num so it
            // can be restored if this segment overflows.
            if (n1 is RunBorderSegment n2 && CharClass.IsSpace(n2.GetLeadingIndex()))
            {
                num = n1.Bounds().Width;
                n1.Bounds(new Drawing.Rectangle(n1.Bounds().Left, n1.Bounds().Top, 0, n1.Bounds().Height));
            }

            num3 = n1.Bounds().Right;
            if (this.HasSolidSegment() && n1 is RunBorderSegment n3 && n3.HasSolidSegment() && n3.GetLevel() == this.GetLevel()
                && ReferenceEquals(this.GetStyle().GetFont(), n3.GetStyle().GetFont())
                && this.GetStyle().GetSize() == n3.GetStyle().GetSize())
            {
                // Kerning of the neighbor's glyph followed by this glyph, scaled by size: a value
                // of -0.05 at size 12 moves the edge by -0.6.
                num3 += this.GetStyle().GetFont().GetKerning(n3.GetSegments()[0].GetGlyphId(), this.GetSegments()[0].GetGlyphId()) * (double)this.GetStyle().GetSize();
            }

            var @is = this.GetTextStyle().BorderStyle;
            var ns = n1.GetTextStyle().BorderStyle;
            // A change of border style or level adds both nodes' outer border widths, for example
            // 1.5 + 0.5 = 2 extra units.
            if (@is != ns || n1.GetLevel() != this.GetLevel())
            {
                num3 += (n1.GetTextStyle().BorderStyle!.Value.GetOuterWidth() + this.GetTextStyle().BorderStyle!.Value.GetOuterWidth());
            }
        }
        else
        {
            // With no neighbor, the segment starts after its own outer border width.
            num3 = this.GetTextStyle().BorderStyle!.Value.GetOuterWidth();
        }

        // A top of minus the ascent puts the baseline at y = 0; the width adds the style's Offset
        // to the summed glyph widths.
        base.Bounds(new Drawing.Rectangle(num3, -this.GetStyle().GetAscent(), this.GetTotalWidth() + this.GetTextStyle().Offset!.Value, this.GetStyle().GetHeight()));
        foreach (LayoutNode op in this.EnumerateChildren(false))
        {
            // Children get a zero-width box at this segment's left edge.
            op.Bounds(new Drawing.Rectangle(this.Bounds().Left, this.Bounds().Top, 0, this.GetStyle().GetHeight()));
        }

        // A dirty context returns Wrap before the overflow test, so a collapsed space keeps width
        // 0.
        if (context.IsDirty)
        {
            return LayoutResult.Wrap;
        }

        // Overflow test with a 0.05 tolerance: group width 100, right edge 99.96 and outer border
        // 0.1 give 0.06, so BeginShow; a right edge of 99.9 gives 0.0 and Wrap.
        if (this.Bounds().Right + this.GetTextStyle().BorderStyle!.Value.GetOuterWidth() - ((LayoutNode)this.Group()).Bounds().Width >= 0.05)
        {
            if (num > 0.0)
            {
                n1!.Bounds(new Drawing.Rectangle(n1.Bounds().Left, n1.Bounds().Top, num, n1.Bounds().Height));
            }

            return LayoutResult.BeginShow;
        }

        return LayoutResult.Wrap;
    }

    public override void Draw(Canvas canvas, RenderOptions options, Matrix transform)
    {
        if (this.IsHidden())
        {
            return;
        }

        // The fill uses the highlight color, but switches to the border color when the highlight
        // is empty or auto or when a border color is set.
        Color color = this.GetTextStyle().HighlightColor!.Value;
        if (color.IsEmpty || color.IsAuto || !this.GetTextStyle().BorderColor!.Value.IsEmpty)
        {
            color = this.GetTextStyle().BorderColor!.Value;
        }

        if (!color.IsEmpty && !color.IsAuto)
        {
            // Fills a band from this segment's left to right edge over the full group height.
            canvas.DrawPolygon(new Drawing.Point[4] {
                    new Drawing.Point(this.Bounds().Left, 0),
                    new Drawing.Point(this.Bounds().Right, 0),
                    new Drawing.Point(this.Bounds().Right, ((LayoutNode)this.Group()).Bounds().Height),
                    new Drawing.Point(this.Bounds().Left, ((LayoutNode)this.Group()).Bounds().Height) }, null, new Drawing.Brush().SetSolid(color), transform);
        }

        // With a page, an auto back color is overwritten in the shared text style with black or
        // white chosen from the page background. An auto or empty page background leaves it as it
        // was.
        if (options.Page is not null)
        {
            color = this.GetTextStyle().BackColor!.Value;
            if (color.IsAuto)
            {
                color = options.Page.GetFormat().BackgroundColor.GetValueOrDefault();
                if (!color.IsAuto)
                {
                    color = options.Page.GetFormat().BackgroundColor.GetValueOrDefault();
                    if (!color.IsEmpty)
                    {
                        var num = options.Page.GetFormat().BackgroundColor.GetValueOrDefault();
                        // Each channel is linearized from sRGB (divided by 12.92 at or below
                        // 0.03928, else raised on the 2.4 power curve) and weighted 0.2126, 0.7152
                        // and 0.0722 into relative luminance.
                        double num2 = (num.R / 255.0) <= 0.03928 ? (num.R / 255.0) / 12.92 : Math.Pow(((num.R / 255.0) + 0.055) / 1.055, 2.4);
                        double num3 = (num.G / 255.0) <= 0.03928 ? (num.G / 255.0) / 12.92 : Math.Pow(((num.G / 255.0) + 0.055) / 1.055, 2.4);
                        double num4 = (num.B / 255.0) <= 0.03928 ? (num.B / 255.0) / 12.92 : Math.Pow(((num.B / 255.0) + 0.055) / 1.055, 2.4);

                        // Luminance above 0.07 picks black: white (255,255,255) gives 1.0 and mid
                        // gray 128 gives about 0.22, both black, while pure black gives 0 and
                        // white.
                        this.GetTextStyle().BackColor = (((num2 * 0.2126) + (num3 * 0.7152)) + (num4 * 0.0722) > 0.07 ? Color.Black : Color.White);
                    }
                }
            }
        }

        // A clone leaves the caller's transform unchanged. The vertical shift is the paragraph
        // group's Bounds value minus Scaling and the style's descent.
        Matrix Z2 = transform.Clone();
        Z2.Translate(0, ((ParagraphLayout2)this.Group()).Bounds() - this.GetTextStyle().Scaling!.Value - this.GetStyle().GetDescent());
        canvas.DrawGlyphs(this.GetCharCodes().ToArray(), this.GetSegments(), this.GetTextStyle(), this.GetStyle(), Z2, this.Bounds().Left, this.GetLevel());
    }

    public override string ToString()
    {
        return new string(CharClass.ToChars(this.GetCharCodes()).ToArray());
    }
}
