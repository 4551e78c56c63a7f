/*
 * Picks one scale factor so that a worksheet's columns and rows fit the page grid set by the page
 * setup, then lets the base class lay out pages at that scale. ComputeScaledPages measures track
 * sizes at scale 1. It takes the smaller of the width and height ratios, caps it at 1, and lowers
 * it by 0.1 until FitsPages accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ScaledPageLayout : DictionaryBase
{
    internal ScaledPageLayout(DocumentModel document, PageSetup2 pageSetup) : base(document, pageSetup)
    {
    }
    internal override Dictionary<int, Span2> ComputeScaledPages(Worksheet worksheet)
    {
        scale = 1.0;

        var columns = SheetLayout.ComputeTrackSizes(worksheet, pageSetup.GetLimit(), 1.0);

        var totalWidth = columns.Item1.Sum(z => z.Value);
        var totalHeight = columns.Item2.Sum(z => z.Value);

        var matrix = HeaderFooterRenderer.ComputeContentSize(pageSetup, UnitKind.Point);
        var scaleX = pageSetup.GetViewSize().Width * matrix.GetWidth() / totalWidth;
        var scaleY = pageSetup.GetViewSize().Height * matrix.GetHeight() / totalHeight;

        // With a view width of 2, a content width of 500 and a total width of 2000, scaleX is
        // 2*500/2000 = 0.5; if scaleY is 0.8, the scale becomes 0.5.
        if (scaleX > scaleY)
            scale = scaleY;
        else
            scale = scaleX;

        if (scale > 1)
            scale = 1;

        // The loop stops once scale reaches zero or below, and the next check turns that into an
        // exception.
        while (scale > 0 && !FitsPages(matrix, columns))
            scale -= 0.1;

        if (scale <= 0)
            throw new Exception(EmbeddedStrings.GetString(-1352006247));

        return base.ComputeScaledPages(worksheet);
    }

    /// <summary>
    /// Packs the scaled track sizes into pages of the content size, starting a new page whenever
    /// the next track would overflow. A track larger than a page sits alone on its page. The scale
    /// is accepted only if the page counts across and down are within the view size. For example,
    /// widths 300, 300, 300 at scale 1 with a content width of 500 give 300, then 600 &gt; 500 for
    /// page 2, then page 3. The dictionaries are read at keys 0 to Count-1, so those must be their
    /// keys.
    /// </summary>
    private bool FitsPages(SizeD matrix, Tuple<Dictionary<int, double>, Dictionary<int, double>> columns)
    {
        var result = false;
        var widthCount = 1;
        var width = 0.0;
        for (var column = 0; column < columns.Item1.Count; column++)
        {
            if (width + columns.Item1[column] * scale > matrix.GetWidth())
            {
                width = columns.Item1[column] * scale;
                widthCount++;
            }
            else
            {
                width += columns.Item1[column] * scale;
            }
        }

        var heightCount = 1;
        var height = 0.0;
        for (var column = 0; column < columns.Item2.Count; column++)
        {
            if (height + columns.Item2[column] * scale > matrix.GetHeight())
            {
                height = columns.Item2[column] * scale;
                heightCount++;
            }
            else
            {
                height += columns.Item2[column] * scale;
            }
        }

        if (heightCount <= pageSetup.GetViewSize().Height && widthCount <= pageSetup.GetViewSize().Width)
            result = true;

        return result;
    }
}
