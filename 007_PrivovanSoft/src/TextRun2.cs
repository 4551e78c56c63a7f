/*
 * Readonly struct for a text run that holds code points, glyph placements, font metrics and a
 * reversed flag. The arrays are kept by reference, so later changes by the caller show through.
 */
using System.Linq;

internal readonly struct TextRun2
{
    private readonly int[] codePoints;
    private readonly GlyphPlacement[] runs;
    private readonly BoxMetrics font;
    private readonly bool reversed;

    public TextRun2(int[] codePoints, GlyphPlacement[] runs, BoxMetrics font, bool reversed)
    {
        this.codePoints = codePoints;
        this.runs = runs;
        this.font = font;
        this.reversed = reversed;
    }

    public int[] CodePoints() => codePoints;
    public int SingleCodePoint()
    {
        // -1 when the run has zero or several code points; [65] gives 65.
        if (this.CodePoints().Length != 1)
            return -1;
        return this.CodePoints()[0];
    }

    public GlyphPlacement[] Runs() => runs;
    public BoxMetrics Font() => font;
    public bool IsReversed() => reversed;
    public override string ToString() => new string(TextIterators.ToCharSequence(this.CodePoints()).ToArray());
}
