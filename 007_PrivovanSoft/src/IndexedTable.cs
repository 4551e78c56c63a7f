/*
 * Implements a font metrics variant whose rank is always 1. Create passes three array shapes and
 * three bounds values unchanged to the base constructor. ToString renders the stored entries as
 * one bracketed line of text.
 */
using System.Text;

internal sealed class IndexedTable : FontMetrics
{
    protected internal IndexedTable(ArrayShape first, ArrayShape second, ArrayShape third, PdfBoundsValue lower, PdfBoundsValue middle, PdfBoundsValue upper)
        : base(first, second, third, lower, middle, upper)
    {
    }

    /// <summary>
    /// Constant 1 for every instance, whatever the constructor arguments.
    /// </summary>
    public override int Rank
    {
        get { return 1; }
    }

    public static FontMetrics Create(ArrayShape first, ArrayShape second, ArrayShape third, PdfBoundsValue lower, PdfBoundsValue middle, PdfBoundsValue upper)
    {
        return new IndexedTable(first, second, third, lower, middle, upper);
    }

    public override string ToString()
    {
        // The text opens with a header string and separator. It then lists the b entries at
        // indexes C, y and U, each framed by separators, followed by the D entries at the same
        // three indexes, and closes with ']'.
        StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1352124629)).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124552)).Append(FontMetrics.fpu).Append(b[FontMetrics.C]).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124552)).Append(FontMetrics.fpu).Append(b[FontMetrics.y]).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124552)).Append(FontMetrics.fpu).Append(b[FontMetrics.U]).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124568)).Append(D[FontMetrics.C]).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124568)).Append(D[FontMetrics.y]).Append(FontMetrics.fpu);
        builder.Append(EmbeddedStrings.GetString(-1352124568)).Append(D[FontMetrics.U]).Append(FontMetrics.fpu);
        return builder.Append(']').ToString();
    }
}
