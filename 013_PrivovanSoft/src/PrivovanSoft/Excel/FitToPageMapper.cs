/*
 * Shrinks a worksheet uniformly so its sized items fit within the page counts set in the options,
 * then hands off to the base layout's row map. A starting scale is the ratio of available to total
 * size, capped at 1. It is lowered in 0.1 steps while a greedy page-break count still needs more
 * pages than allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Excel
{
  internal sealed class FitToPageMapper : ScaledPageLayout
  {
    internal FitToPageMapper(DocumentContext context, MappingOptions options)
      : base(context, options)
    {
    }

    internal override Dictionary<int, CellBounds> BuildRowMap(ExcelWorksheet worksheet)
    {
      this.scale = 1.0;
      Tuple<Dictionary<int, double>, Dictionary<int, double>> sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, this.Options.lej(), 1.0);
      PageMetrics page = HeaderFooterRenderer.GetPageBounds(this.Options, default(PageSetupFlag));
      double availableWidth = this.Options.lef().Width * page.u();
      double availableHeight = this.Options.lef().Height * page.Z();
      double totalWidth = sizes.Item1.Sum(entry => entry.Value);
      double totalHeight = sizes.Item2.Sum(entry => entry.Value);
      double widthScale = availableWidth / totalWidth;
      double heightScale = availableHeight / totalHeight;
      // The smaller ratio wins so that both directions fit. For example, 1000/1600 = 0.625 beats
      // 2100/1400 = 1.5.
      this.scale = widthScale <= heightScale ? widthScale : heightScale;
      if (this.scale > 1.0)
        this.scale = 1.0;
      // Totals ignore that an item cannot split across a page edge, so the first estimate can
      // still overflow. Each pass tries 0.1 less.
      while (this.scale > 0.0 && !this.FitsOnPages(page, sizes))
        this.scale -= 0.1;
      if (this.scale <= 0.0)
        throw new Exception(StringTable.Z(401798901));
      // This runs only after the shared scale field is settled.
      return base.BuildRowMap(worksheet);
    }

    private bool FitsOnPages(PageMetrics page, Tuple<Dictionary<int, double>, Dictionary<int, double>> sizes)
    {
      bool fits = false;
      int pagesWide = 1;
      double currentWidth = 0.0;
      // Keys are read as 0 to Count-1, so sizes must be keyed contiguously from zero. An item that
      // overflows starts a new page holding just itself.
      for (int index = 0; index < sizes.Item1.Count; ++index)
      {
        if (currentWidth + sizes.Item1[index] * this.scale > page.u())
        {
          currentWidth = sizes.Item1[index] * this.scale;
          ++pagesWide;
        }
        else
          currentWidth += sizes.Item1[index] * this.scale;
      }
      int pagesTall = 1;
      double currentHeight = 0.0;
      for (int index = 0; index < sizes.Item2.Count; ++index)
      {
        if (currentHeight + sizes.Item2[index] * this.scale > page.Z())
        {
          currentHeight = sizes.Item2[index] * this.scale;
          ++pagesTall;
        }
        else
          currentHeight += sizes.Item2[index] * this.scale;
      }
      if (pagesTall <= this.Options.lef().Height && pagesWide <= this.Options.lef().Width)
        fits = true;
      return fits;
    }
  }
}
