/*
 * A layout node that keeps a table of intervals derived from its children and uses it to decide
 * whether two chains line up. Construction leaves the table null and orientationKey NaN.
 * BuildBoundsTable must run on a chain with at least one child before IsCompatibleWith, which
 * reads both chains' tables; until then MeasureOverlap falls back to the chain's own Z()/C()
 * values. Other members sort children, test one-to-one TextLine overlap between sibling chains,
 * and merge an incoming TextRun into a matching run.
 */
using System;
using System.Linq;

internal class SegmentChain : LayoutNode5
{
    /// <summary>
    /// One row per interval, with [row, 0] and [row, 1] as its two ends; null until
    /// BuildBoundsTable runs.
    /// </summary>
    private double[,] boundsTable;
    /// <summary>
    /// Sort key read by GetOrientation and written by ClusterByDistance. double.CompareTo orders
    /// NaN before every number, so chains that were never set sort first under CompareByKey.
    /// </summary>
    private double orientationKey;

    public SegmentChain(LayoutNode5 parent, ConfigKind kind)
        : base(parent, kind)
    {
        this.boundsTable = null;
        this.ClusterByDistance(double.NaN);
    }

    public SegmentChain()
        : this(null, default(ConfigKind))
    {
    }

    /// <summary>
    /// Two TextRuns compare by D() and two SegmentChains by orientationKey; any other pairing
    /// counts as equal.
    /// </summary>
    private static int CompareByKey(LayoutItem first, LayoutItem second)
    {
        if (first is TextRun && second is TextRun)
        {
            return ((TextRun)first).D().CompareTo(((TextRun)second).D());
        }
        if (first is SegmentChain && second is SegmentChain)
        {
            var firstKey = ((SegmentChain)first).GetOrientation();
            var secondKey = ((SegmentChain)second).GetOrientation();
            return firstKey.CompareTo(secondKey);
        }
        return 0;
    }

    /// <summary>
    /// Sorts descending, so more breaks come first; non-TextLine pairs count as equal.
    /// </summary>
    private static int CompareByBreakCount(LayoutItem first, LayoutItem second)
    {
        if (first is TextLine && second is TextLine)
        {
            var firstCount = ((TextLine)first).BreakCount();
            var secondCount = ((TextLine)second).BreakCount();
            return secondCount.CompareTo(firstCount);
        }
        return 0;
    }

    public double GetOrientation()
    {
        return this.orientationKey;
    }

    public void ClusterByDistance(double value)
    {
        this.orientationKey = value;
    }

    /// <summary>
    /// Without a table, returns the larger of min(Z(), end) - start and end - max(C(), start), with
    /// index -1. With a table, returns the intersection length with the first row that overlaps
    /// (start, end), plus that row's index: row (10, 20) against (15, 30) gives 20 - 15 = 5. If no
    /// row overlaps, it returns 0 and -1.
    /// </summary>
    private double MeasureOverlap(double start, double end, out int index)
    {
        if (this.boundsTable == null)
        {
            index = -1;
            var before = Math.Min(((LayoutItem)this).Z(), end) - start;
            var after = end - Math.Max(((LayoutItem)this).C(), start);
            var num = Math.Max(before, after);
            return num;
        }
        var num2 = this.boundsTable.GetLength(0);
        for (var i = 0; i < num2; i++)
        {
            if (start < this.boundsTable[i, 1] && end > this.boundsTable[i, 0])
            {
                index = i;
                return Math.Min(end, this.boundsTable[i, 1]) - Math.Max(start, this.boundsTable[i, 0]);
            }
        }
        index = -1;
        return 0.0;
    }

    /// <summary>
    /// Row 0 runs from the parent's Z() (or the chain's own with no parent) to the first child's
    /// Z(). Row k runs from child k-1's C() to child k's Z(), and the last row from the last
    /// child's C() to the parent's or own C(). Two children give three rows.
    /// </summary>
    public void BuildBoundsTable()
    {
        this.boundsTable = new double[this.GetChildren().Count + 1, 2];
        this.boundsTable[0, 0] = (this.GetParent() != null) ? ((LayoutItem)this.GetParent()).Z() : ((LayoutItem)this).Z();
        this.boundsTable[this.GetChildren().Count, 1] = (this.GetParent() != null) ? ((LayoutItem)this.GetParent()).C() : ((LayoutItem)this).C();
        this.boundsTable[0, 1] = this.GetChildren()[0].Z();
        this.boundsTable[this.GetChildren().Count, 0] = this.GetChildren()[this.GetChildren().Count - 1].C();
        for (var i = 0; i < this.GetChildren().Count - 1; i++)
        {
            this.boundsTable[i + 1, 0] = this.GetChildren()[i].C();
            this.boundsTable[i + 1, 1] = this.GetChildren()[i + 1].Z();
        }
    }

    /// <summary>
    /// base.GetOrientation() is LayoutNode5's value, not this class's orientationKey. This chain
    /// must report 1 and the other anything but 2.
    /// </summary>
    public bool IsCompatibleWith(SegmentChain other, double minOverlap, double gap)
    {
        if ((int)base.GetOrientation() != 1 || (int)((LayoutNode5)other).GetOrientation() == 2)
        {
            return false;
        }
        var flag = true;
        // Only interior rows are checked, skipping the first and last. Each must overlap the other
        // chain by at least minOverlap, and flag stays true only while every row matches the same
        // index in the other.
        for (var i = 1; i < this.boundsTable.GetLength(0) - 1; i++)
        {
            int num;
            if (other.MeasureOverlap(this.boundsTable[i, 0], this.boundsTable[i, 1], out num) < minOverlap)
            {
                return false;
            }
            flag &= (num == i);
        }
        // The reverse check runs only when the other chain also reports 1; otherwise alignment is
        // treated as lost.
        if ((int)((LayoutNode5)other).GetOrientation() == 1)
        {
            for (var j = 1; j < other.boundsTable.GetLength(0) - 1; j++)
            {
                int num;
                if (this.MeasureOverlap(other.boundsTable[j, 0], other.boundsTable[j, 1], out num) < minOverlap)
                {
                    return false;
                }
                flag &= (num == j);
            }
        }
        else
        {
            flag = false;
        }
        // Misaligned chains still pass when gap is at most 10 or NaN, because the comparison is
        // negated: gap 8 passes and gap 12 fails.
        return flag || !(gap > 10.0);
    }

    /// <summary>
    /// Requires orientation 2 and a shared parent. Under the CFFgD()/u() interval test, each child
    /// may overlap at most one child of the other chain, and every overlapping pair must be two
    /// TextLines; both directions are checked. Children that overlap nothing are allowed.
    /// </summary>
    public bool IsSameSpan(SegmentChain other)
    {
        if ((int)base.GetOrientation() != 2 || this.GetParent() != other.GetParent())
        {
            return false;
        }
        foreach (var item in this.GetChildren())
        {
            LayoutItem match = null;
            foreach (var candidate in other.GetChildren())
            {
                if (candidate.u() > item.CFFgD() && candidate.CFFgD() < item.u())
                {
                    if (match != null || !(candidate is TextLine) || !(item is TextLine))
                    {
                        return false;
                    }
                    match = candidate;
                }
            }
        }
        foreach (var item in other.GetChildren())
        {
            LayoutItem match = null;
            foreach (var candidate in this.GetChildren())
            {
                if (item.u() > candidate.CFFgD() && item.CFFgD() < candidate.u())
                {
                    if (match != null || !(item is TextLine) || !(candidate is TextLine))
                    {
                        return false;
                    }
                    match = candidate;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Sorts children with CompareByKey. List.Sort is not stable, so items that compare equal may
    /// change order.
    /// </summary>
    public void GetLastChild()
    {
        this.GetChildren().Sort(CompareByKey);
    }

    /// <summary>
    /// Puts children with the most breaks first.
    /// </summary>
    public void SortByBottom()
    {
        this.GetChildren().Sort(CompareByBreakCount);
    }

    /// <summary>
    /// Looks for the first TextRun child with the same Z().Z() and TextRun-level u() as feature.
    /// Both ranges must also overlap: the y()–u() overlap must be at least 2/3 of run.t(), and the
    /// Z()–C() overlap at least 3/4 of run.M(). An overlap of 10 against t() 12 gives 0.83 and
    /// passes, while 7 gives 0.58 and fails. With no match, the feature is appended.
    /// </summary>
    public void AddFeature(TextRun feature)
    {
        for (var i = 0; i < this.GetChildCount(); i++)
        {
            var run = this.GetChildren()[i] as TextRun;
            if (run != null && run.Z().Z() == feature.Z().Z() && run.u() == feature.u() &&
                ((LayoutItem)feature).u() > ((LayoutItem)run).y() && ((LayoutItem)feature).y() < ((LayoutItem)run).u() &&
                !(Math.Abs(Math.Min(((LayoutItem)feature).u(), ((LayoutItem)run).u()) - Math.Max(((LayoutItem)feature).y(), ((LayoutItem)run).y())) / ((LayoutItem)run).t() < 0.66666666666666663)
                 && ((LayoutItem)feature).Z() < ((LayoutItem)run).C() && ((LayoutItem)feature).C() > ((LayoutItem)run).Z() &&
                !(Math.Abs(Math.Max(((LayoutItem)feature).Z(), ((LayoutItem)run).Z()) - Math.Min(((LayoutItem)feature).C(), ((LayoutItem)run).C())) / ((LayoutItem)run).M() < 0.75))
            {
                // Equal decorations copy run.GetLocked() and call C(true); differing ones copy
                // run.GetSelected() and call u(true). The feature then takes the run's slot, so
                // child order is kept.
                if (feature.GetDecoration() == run.GetDecoration())
                {
                    feature.C(true);
                    feature.u(run.GetLocked());
                }
                else
                {
                    feature.u(true);
                    feature.C(run.GetSelected());
                }
                this.ReplaceChild(feature, i);
                return;
            }
        }
        base.AddChild(feature);
    }

    public override string ToString()
    {
        // Joins the children's strings with no separator.
        return string.Concat(this.GetChildren().Select(item => item.ToString()));
    }
}
