/*
 * Combines several match filters with logical OR and can print them back as text. Matches asks
 * each filter in construction order and returns true at the first match, so later filters are
 * skipped and an empty list never matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
internal sealed class AlternationNode : IMatchFilter, IWritable
{
    private readonly IMatchFilter[] filters;
    public AlternationNode(IEnumerable<IMatchFilter> filters)
    {
        // ToArray makes a new array, so later changes to the passed sequence do not affect this
        // node.
        this.filters = filters.ToArray<IMatchFilter>();
    }

    public bool Matches(IBoxMetrics metrics)
    {
        IMatchFilter[] items = this.filters;
        for (int i = 0; i < items.Length; i++)
        {
            IMatchFilter filter = items[i];
            if (filter.Matches(metrics))
            {
                return true;
            }
        }

        return false;
    }

    public void Write(TextWriter writer, WriteContext context)
    {
        bool first = true;
        IMatchFilter[] items = this.filters;
        for (int i = 0; i < items.Length; i++)
        {
            IMatchFilter filter = items[i];
            // The flag puts the embedded separator only between neighbours: three filters print as
            // first, separator, second, separator, third.
            if (first)
            {
                first = false;
            }
            else
            {
                writer.Write(EmbeddedStrings.GetString(-1352013632));
            }

            filter.Write(writer, context);
        }
    }
}
