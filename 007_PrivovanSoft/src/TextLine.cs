/*
 * Represents a line of layout items, mostly TextRun, built from a SegmentChain. It keeps aggregate
 * bounds, a count of runs that have a font, and a largest-word run, all refreshed by
 * RecomputeBounds. The measuring methods walk the children from the front or back to measure
 * leading and trailing whitespace-only runs. AddChild only tests whether a candidate overlaps
 * existing items too much; it adds nothing. Several accessors read or write a field other than the
 * one their name suggests, so check the field each one touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextLine : SegmentChain
{
    /// <summary>
    /// Read by GetOrientation and written by ClusterByDistance. RecomputeBounds keeps the maximum
    /// of run.b() here.
    /// </summary>
    private double maxLeft;

    /// <summary>
    /// Read by GetLastChild and Offset and written by TopBound. RecomputeBounds keeps the minimum
    /// of run.D() here.
    /// </summary>
    private double minRight;

    /// <summary>
    /// Set only through BottomBound; RecomputeBounds leaves it unchanged.
    /// </summary>
    private double bottomBound;

    private double baseline;

    /// <summary>
    /// Counts children whose HasNoFont is false, including whitespace runs skipped for bounds.
    /// </summary>
    private int breakCount;

    private TextRun largestWord;

    public TextLine(SegmentChain chain)
        : base((LayoutNode5)chain, (ConfigKind)7)
    {
        BreakCount(0);
        Baseline(0.0);
        TopBound(0.0);
        BottomBound(0.0);
        AddFeature((TextRun)null);
    }

    public double GetOrientation()
    {
        return maxLeft;
    }

    public void ClusterByDistance(double value)
    {
        maxLeft = value;
    }

    public double GetLastChild()
    {
        return minRight;
    }

    public void TopBound(double value)
    {
        minRight = value;
    }

    public double SortByBottom()
    {
        return bottomBound;
    }

    public void BottomBound(double value)
    {
        bottomBound = value;
    }

    public double SortByWidth()
    {
        return baseline;
    }

    public void Baseline(double value)
    {
        baseline = value;
    }

    public bool HasOnlyMarkedWords()
    {
        // An empty child list also gives true, because All over no items is true.
        return GetChildren().All(IsWordExcluded) || BreakCount() == 1;
    }

    public bool StartsWithTerminator()
    {
        // Returns true when there is no first child or the first child is not a TextRun.
        if (!(GetChildren().FirstOrDefault() is TextRun run))
        {
            return true;
        }
        // Empty text gives -1, which matches neither test.
        int first = ((run.Z().mzb().Length == 0) ? (-1) : run.Z().mzb()[0]);
        return TextIterators.IsBullet(first) || TextIterators.IsSeparatorSpace(first);
    }

    public int BreakCount()
    {
        return breakCount;
    }

    public void BreakCount(int value)
    {
        breakCount = value;
    }

    public TextRun LargestWord()
    {
        return largestWord;
    }

    public void AddFeature(TextRun value)
    {
        largestWord = value;
    }

    public TextRun ParentWord()
    {
        // The cast selects the base GetLastChild, because this class's own GetLastChild returns
        // minRight instead.
        return ((LayoutNode5)this).GetLastChild() as TextRun;
    }

    public TextRun FirstItem()
    {
        return GetFirstChild() as TextRun;
    }

    public override double Offset()
    {
        return GetLastChild();
    }

    public double SortByHeight()
    {
        // Throws NullReferenceException if the first child is not a TextRun, since FirstItem then
        // returns null.
        if (FirstItem().HasWhitespaceOnly())
        {
            return 0.0;
        }
        double end = ((LayoutItem)FirstItem()).C();
        for (int i = 1; i < GetChildren().Count; i++)
        {
            TextRun run = (TextRun)GetChildren()[i];
            // For example, first run Z 0 and C 10, second run Z 12 and C 20 with no match, third
            // run Z 25 containing a dash: end stops at 25, so the result is 25.
            end = ((LayoutItem)run).Z();
            if (run.Z().mzb().Any(IsWordChar))
            {
                break;
            }
            end = ((LayoutItem)run).C();
        }

        return end - ((LayoutItem)FirstItem()).Z();
    }

    public double SortByOrder()
    {
        double start = ((LayoutItem)this).C();
        // Walks back over trailing whitespace-only runs. With this C() 100 and a trailing run
        // whose Z() is 90, the result is 10; with no trailing run it is 0.
        for (int i = GetChildren().Count - 1; i >= 0; i--)
        {
            TextRun run = (TextRun)GetChildren()[i];
            if (!run.HasWhitespaceOnly())
            {
                break;
            }
            start = ((LayoutItem)run).Z();
        }

        return ((LayoutItem)this).C() - start;
    }

    public double Extent()
    {
        return M() - SortByOrder();
    }

    public double TrailingMarkWidth()
    {
        TextRun trailing = null;
        for (int i = GetChildren().Count - 1; i >= 0; i--)
        {
            TextRun run = (TextRun)GetChildren()[i];
            if (!run.HasWhitespaceOnly())
            {
                break;
            }

            trailing = run;
        }

        // Returns only the M() of the earliest trailing whitespace run, not a sum over all
        // trailing runs.
        return (trailing == null) ? 0.0 : ((LayoutItem)trailing).M();
    }

    public override void RecomputeBounds()
    {
        base.RecomputeBounds();
        bool started = false;
        AddFeature((TextRun)null);
        BreakCount(0);
        // With no children these sentinels are written unchanged, so u() becomes double.MinValue.
        double maxTop = double.MinValue;
        ClusterByDistance(double.MinValue);
        TopBound(double.MaxValue);
        double minBottom = double.MaxValue;
        TextRun widest = null;
        foreach (TextRun run in GetChildren())
        {
            bool whitespace = run.HasWhitespaceOnly();
            // Whitespace runs count toward bounds only until the first non-whitespace run, which
            // resets everything. A line that is all whitespace therefore keeps bounds from every
            // run.
            if (!whitespace || !started)
            {
                if (!whitespace && !started)
                {
                    AddFeature((TextRun)null);
                    ClusterByDistance(maxTop = double.MinValue);
                    TopBound(minBottom = double.MaxValue);
                    widest = null;
                    started = true;
                }

                maxTop = Math.Max(maxTop, ((LayoutItem)run).u());
                ClusterByDistance(Math.Max(GetOrientation(), run.b()));
                TopBound(Math.Min(GetLastChild(), run.D()));
                minBottom = Math.Min(minBottom, ((LayoutItem)run).y());
                if (widest == null || ((LayoutItem)run).t() > ((LayoutItem)widest).t())
                {
                    widest = run;
                }

                // Replaces the current word when either u() or t() is larger, so the result
                // depends on child order.
                if (LargestWord() == null || run.u() > LargestWord().u() || run.t() > LargestWord().t())
                {
                    AddFeature(run);
                }
            }

            if (!run.HasNoFont())
            {
                int count = BreakCount();
                BreakCount(count + 1);
            }
        }

        ((LayoutItem)this).u(maxTop);
        ((LayoutItem)this).y(minBottom);
        if (widest != null)
        {
            // Calls the base ClusterByDistance, not this class's setter of the same name.
            base.ClusterByDistance(widest.D());
        }
    }

    /// <summary>
    /// Treats Z() and C() as interval ends. Candidate 0..10 (M 10) against item 8..20 (M 12)
    /// overlaps by 2, which is 0.2 and 0.17 of the two widths, so it passes; against item 7..20 it
    /// overlaps by 3, or 0.3, and returns false.
    /// </summary>
    public bool AddChild(LayoutItem candidate)
    {
        foreach (LayoutItem item in GetChildren())
        {
            if (!(candidate.Z() < item.C()) || !(candidate.C() > item.Z()))
            {
                continue;
            }

            // Either interval containing the other rejects the candidate; ends that touch count in
            // the first clause.
            if (candidate.Z() <= item.Z() && candidate.C() >= item.C() || candidate.Z() > item.Z() && candidate.C() < item.C())
            {
                return false;
            }

            double overlap = ((candidate.Z() < item.Z()) ? (candidate.C() - item.Z()) : (item.C() - candidate.Z()));
            if (!(overlap / candidate.M() > 0.2) && !(overlap / item.M() > 0.2))
            {
                continue;
            }

            return false;
        }

        return true;
    }

    public override string ToString()
    {
        // Joins the characters of the TextRun children with no separator between runs.
        return new string(GetChildren().OfType<TextRun>().SelectMany(run => GetChars(run))
            .ToArray());
    }

    private static bool IsWordExcluded(LayoutItem item)
    {
        // Non-TextRun items, runs without a font, and runs whose wrapping oaj() is true are all
        // excluded. Other runs are excluded only when every character is whitespace or
        // punctuation, which includes empty text.
        if (item is TextRun run && !run.HasNoFont())
        {
            if (run.GetWrapping() == null || !run.GetWrapping().oaj())
            {
                return run.Z().mzb().All(IsSeparator);
            }
        }
        return true;
    }

    private static bool IsSeparator(char value)
    {
        return TextIterators.IsWhiteSpace(value) || char.IsPunctuation(value);
    }

    private static bool IsWordChar(char value)
    {
        // True for dashes and separator spaces only; SortByHeight stops at the first run
        // containing one.
        return TextIterators.IsDash(value) || TextIterators.IsSeparatorSpace(value);
    }

    private static IEnumerable<char> GetChars(TextRun run)
    {
        return run.Z().mzb();
    }
}
