/*
 * Keeps a paragraph's top and baseline in step with its TextLine children. The value stored
 * through SetLineSpacing and read back by SortByWidth picks how RecomputeBounds works. When it is
 * positive, each line is restacked below the previous one from the positions of its runs;
 * otherwise the paragraph simply spans from its first line's top to its last line's baseline.
 */
using System;
using System.Linq;

internal sealed class CumulativeSeries : SegmentChain
{
    private double firstValue;

    private double secondValue;

    private double thirdValue;

    private double lineSpacing;

    private Alignment6 layout;

    /// <summary>
    /// New paragraphs start with spacing 0, so the plain first-to-last path is used until a
    /// positive spacing is set.
    /// </summary>
    public CumulativeSeries(SegmentChain parent) : base(parent, ConfigKind.Paragraph)
    {
        this.SetLineSpacing(0.0);
        this.SetLayout(Alignment6.Left);
    }

    public double GetOrientation()
    {
        return this.firstValue;
    }

    public void ClusterByDistance(double value)
    {
        this.firstValue = value;
    }

    /// <summary>
    /// Returns secondValue and hides the base method of the same name, which is why GetLastSeries
    /// casts to LayoutNode5 to reach the last child.
    /// </summary>
    public double GetLastChild()
    {
        return this.secondValue;
    }

    public void SetSecondValue(double value)
    {
        this.secondValue = value;
    }

    public double SortByBottom()
    {
        return this.thirdValue;
    }

    public void SetThirdValue(double value)
    {
        this.thirdValue = value;
    }

    public double SortByWidth()
    {
        return this.lineSpacing;
    }

    public void SetLineSpacing(double value)
    {
        this.lineSpacing = value;
    }

    public Alignment6 GetLayout()
    {
        return this.layout;
    }

    public void SetLayout(Alignment6 value)
    {
        this.layout = value;
    }

    public TextLine GetFirstSeries()
    {
        return this.GetFirstChild() as TextLine;
    }

    public TextLine GetLastSeries()
    {
        return ((LayoutNode5)this).GetLastChild() as TextLine;
    }

    public override void RecomputeBounds()
    {
        base.RecomputeBounds();
        if (this.SortByWidth() > 0.0)
        {
            for (int i = 0; i < GetChildren().Count; i++)
            {
                // Whitespace-only runs count only until the first other run resets the extremes,
                // so they shape a line only when it has nothing else. num is the highest run top
                // and num2 the lowest top minus trailing mark width times spacing: top 700, width
                // 10, spacing 1.2 gives 688.
                TextLine aForPage = (TextLine)GetChildren()[i];
                double num = double.MinValue;
                double num2 = double.MaxValue;
                bool flag = false;
                foreach (TextRun item in aForPage.GetChildren())
                {
                    bool whitespaceOnly = item.HasWhitespaceOnly();
                    if (!whitespaceOnly || !flag)
                    {
                        if (!whitespaceOnly && !flag)
                        {
                            num = double.MinValue;
                            num2 = double.MaxValue;
                            flag = true;
                        }
                        double num3 = ((LayoutItem)item).TopBound();
                        double num4 = num3 - item.TrailingMarkWidth() * this.SortByWidth();
                        num = Math.Max(num, num3);
                        num2 = Math.Min(num2, num4);
                    }
                }
                // Each later line starts at the previous line's baseline and keeps its own height
                // num - num2: previous baseline 688 and height 12 give 688 down to 676. The
                // paragraph baseline is rewritten on every pass, so the last line's num2 remains.
                if (i == 0)
                {
                    ((LayoutItem)this).TopBound(num);
                    ((LayoutItem)aForPage).TopBound(num);
                    ((LayoutItem)aForPage).Baseline(num2);
                }
                else
                {
                    ((LayoutItem)aForPage).TopBound(((LayoutItem)(GetChildren()[i - 1] as TextLine)).Baseline());
                    ((LayoutItem)aForPage).Baseline(((LayoutItem)aForPage).TopBound() - (num - num2));
                }
                ((LayoutItem)this).Baseline(num2);
            }
            return;
        }
        ((LayoutItem)this).TopBound(((LayoutItem)this.GetFirstSeries()).TopBound());
        ((LayoutItem)this).Baseline(((LayoutItem)this.GetLastSeries()).Baseline());
    }

    public override string ToString()
    {
        // Children that are not TextLine are skipped by OfType.
        return string.Join(EmbeddedStrings.GetString(-1352016235), from line in GetChildren().OfType<TextLine>()
                                       select line.ToString());
    }
}
