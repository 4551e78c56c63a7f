/*
 * Holds one line of glyph runs: start holds the sum of the runs' lkr() values, end holds a height,
 * pivot is derived from run metrics, and there is an offset. Create measures the runs, and Align
 * and ApplyEmphasis then adjust start, the offset or single runs. The runs array is stored by
 * reference, so both adjustments rewrite the caller's array in place.
 */
using System;
using System.Linq;

internal sealed class TextLine2
{
    double start;
    readonly double end;
    readonly GlyphRunInfo[] runs;
    readonly double pivot;
    double offset;
    TextLine2(GlyphRunInfo[] runs, double start, double end, double pivot)
    {
        this.start = start;
        this.pivot = pivot;
        this.end = end;
        this.runs = runs;
    }
    /// <summary>
    /// Counts the elements across all runs' lkm() sequences, not the number of runs.
    /// </summary>
    public int CountRuns()
    {
        return this.GetRuns().Sum((GlyphRunInfo x) => x.lkm().Length);
    }
    public double GetStart()
    {
        return this.start;
    }
    public double GetEnd()
    {
        return this.end;
    }
    internal GlyphRunInfo[] GetRuns()
    {
        return this.runs;
    }
    internal double GetPivot()
    {
        return this.pivot;
    }
    internal double GetOffset()
    {
        return this.offset;
    }
    void SetOffset(double value)
    {
        this.offset = value;
    }
    public override string ToString()
    {
        return new string(CharClassifier2.Z(this.GetRuns().SelectMany((GlyphRunInfo x) => x.lkm())).ToArray<char>());
    }
    /// <summary>
    /// Mode 1 sets the offset to half the slack (width − start) and mode 2 sets it to the whole
    /// slack, so width 100 and start 80 give 10 or 20. Mode 3 spreads the slack inside the runs,
    /// and any other mode changes nothing.
    /// </summary>
    internal void Align(x5 alignment, double width)
    {
        switch (alignment)
        {
            case (x5)1:
                this.SetOffset((width - this.GetStart()) / 2.0);
                return;
            case (x5)2:
                this.SetOffset(width - this.GetStart());
                return;
            case (x5)3:
                {
                    if (this.GetStart() < width)
                    {
                        // Trailing runs whose characters all pass CharClassifier2.t, or whose
                        // lkn() is true, are excluded, matching the trimming in Create.
                        int num = this.GetRuns().Length - 1;
                        while (num >= 0 && (this.GetRuns()[num].lkm().All((int c) => CharClassifier2.t(c)) || this.GetRuns()[num].lkn()))
                            num--;
                        int count = 0;
                        for (int i = 0; i <= num; i++)
                        {
                            if (this.GetRuns()[i].u() && CharClassifier2.C(this.GetRuns()[i].lko()))
                                count++;
                        }
                        // With width 100, start 90 and two qualifying runs, the run right after
                        // each qualifying run gets 5 as its last GlyphRunInfo value. Start then
                        // grows by the whole slack and becomes width.
                        if (count != 0)
                        {
                            double num2 = width - this.GetStart();
                            double num3 = num2 / (double)count;
                            bool flag = false;
                            for (int i = 0; i <= num; i++)
                            {
                                GlyphRunInfo nb = this.GetRuns()[i];
                                if (flag)
                                {
                                    this.GetRuns()[i] = new GlyphRunInfo(nb.Z(), nb.lkm(), nb.lkq(), nb.lks(), nb.lkr(), num3);
                                    if (--count == 0)
                                        break;
                                    flag = false;
                                }
                                flag = (nb.u() && CharClassifier2.C(nb.lko()));
                            }
                            this.start += num2;
                        }
                    }
                    return;
                }
            default:
                return;
        }
    }
    /// <summary>
    /// Handles each neighbouring pair of single-element runs that share lkq().Z(), lmq(), lkq().C()
    /// and run C() and whose lmq() is at least minSize. For such a pair, it adds lor's nonzero
    /// result, scaled by lmq(), to the later run's last value and to start.
    /// </summary>
    internal void ApplyEmphasis(double minSize)
    {
        double num = 0.0;
        for (int i = 1; i < this.GetRuns().Length; i++)
        {
            GlyphRunInfo nb = this.GetRuns()[i];
            TextRunInput lkq = nb.lkq();
            GlyphRunInfo nb2 = this.GetRuns()[i - 1];
            TextRunInput previous = nb2.lkq();
            if (nb.Z().Length == 1 && nb2.Z().Length == 1 && lkq.Z().Equals(previous.Z()) && lkq.lmq() == previous.lmq() && lkq.C() == previous.C() && nb.C() == nb2.C() && lkq.lmq() >= minSize)
            {
                double num2 = lkq.Z().Z().lor(nb2.lkp().Z(), nb.lkp().Z()) * lkq.lmq();
                if (num2 != 0.0)
                {
                    num += num2;
                    this.GetRuns()[i] = new GlyphRunInfo(nb.Z(), nb.lkm(), nb.lkq(), nb.lks(), nb.lkr(), nb.lkt() + num2);
                }
            }
        }
        this.start += num;
    }
    /// <summary>
    /// Scans from the end. Trailing runs that are blank by CharClassifier2.t, or flagged by lkn(),
    /// add nothing to the width but still compete for the largest d() × lmq(). Every earlier run
    /// adds its lkr() to the width.
    /// </summary>
    internal static TextLine2 Create(GlyphRunInfo[] runs, double lineHeight)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        int i = runs.Length - 1;
        while (i >= 0 && (runs[i].lkm().All((int c) => CharClassifier2.t(c)) || runs[i].lkn()))
        {
            if (num < runs[i].lkq().Z().Z().d() * runs[i].lkq().lmq())
            {
                num = runs[i].lkq().Z().Z().d() * runs[i].lkq().lmq();
                num2 = runs[i].lkq().Z().Z().O() * runs[i].lkq().lmq();
                num3 = runs[i].lkq().Z().Z().I() * runs[i].lkq().lmq();
            }
            i--;
        }
        double num5 = 0.0;
        while (i >= 0)
        {
            num5 += runs[i].lkr();
            // The strict comparison keeps the first maximum met while scanning backwards, which is
            // the rightmost such run, and takes that run's O() and I() products along with it.
            if (num < runs[i].lkq().Z().Z().d() * runs[i].lkq().lmq())
            {
                num = runs[i].lkq().Z().Z().d() * runs[i].lkq().lmq();
                num2 = runs[i].lkq().Z().Z().O() * runs[i].lkq().lmq();
                num3 = runs[i].lkq().Z().Z().I() * runs[i].lkq().lmq();
            }
            i--;
        }
        // With a maximum of 10, an O() product of 2 and an I() product of 4, the ratio is 1 + (2 −
        // 4/2)/10 = 1.0. When the maximum stays 0, for example with no runs, the ratio falls back
        // to 0.8.
        double num6 = (num != 0.0) ? (1.0 + (num2 - num3 / 2.0) / num) : 0.8;
        // A positive lineHeight replaces the measured maximum as both the height and the pivot
        // base. An empty runs array gives width 0, and without a lineHeight it also gives height
        // and pivot 0.
        if (lineHeight > 0.0)
            return new TextLine2(runs, num5, lineHeight, lineHeight * num6);
        return new TextLine2(runs, num5, num, num * num6);
    }
}
