/*
 * CollectItems turns count entries, starting at index start, into Placement records. For each
 * entry it maps the position to an x value, looks up a width for that x or uses a fallback, and
 * scales the width by the entry's format factor. Disposal reports Ps.Default.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class CollectionBuilder : DisposableBase
{
    public CollectionBuilder() : base() { }

    public override Ps OnDispose => Ps.Default;

    private static Placement[] CollectItems(IList<CharEntry> points, int start, int count, int scale)
    {
        GlyphFormat format;

        List<Placement> results = new List<Placement>();


        for (; count > 0; count--)
        {
            int x;
            double advance;

            // The points list must hold at least start + count entries.
            CharEntry point = points[start++];

            format = point.Info();
            // A null lookup result gives 0 for x.
            x = format.Z().Z().Z(point.Position()) ?? 0;

            format = point.Info();
            double? width = format.Z().Z().kav(x);
            format = point.Info();
            // If no width is found for x, format.Z().u() is used instead.
            double z = width.GetValueOrDefault(format.Z().u());

            format = point.Info();
            // For example, a width of 500 with a factor of 0.01 gives an advance of 5.
            advance = z * format.jqz();

            results.Add(new Placement(
                        new GlyphPlacement(x, advance, 0d, 0d),
                        point.Position(),
                        point.Info(),
                        scale,
                        advance,
                        0d));
        }

        return results.ToArray();
    }
}
