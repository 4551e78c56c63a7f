/*
 * Emits PDF content-stream operators for the table row at tbl.r. ByteDrawTable fills cell
 * backgrounds as rectangles, and DrawBorderTable strokes each cell's four sides through
 * GetLineColor, which turns one border segment into solid, double, dashed or dotted line pieces.
 * NestedTableHandle lays out one cell's text by running a separate Parser over the cell's byte
 * range, with the page margins narrowed to the cell for the duration of that run. It also records
 * in tbl_nep what each cell of the row still carries over. GetHeaderMarginDelta and
 * GetFooterMarginDelta give the extra space taken by the section's header, or by its footer plus
 * footnotes, and the shared table state lives in the tbl field.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing.Text;

using System.Runtime.CompilerServices;

using cyvera.PdfMetamorphosis;

namespace cyvera
{
  public partial class Parser
  {
    /// <summary>
    /// Builds the fill operators for the backgrounds of every cell in row tbl.r, wrapped in q/Q so
    /// the fill color chosen here does not carry into later drawing. Every cell emits a fill color
    /// first, then fills its rectangle only when it has a background color or shading.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ByteClass ByteDrawTable(Colors colors, TextFormat tf)
    {
      int rowNum = tbl.r;
      ByteClass strHeader = new ByteClass();
      strHeader.Add("q\r");
      {
        for (int col = 0; col < ((ArrayList) tbl.arTrow[tbl.r]).Count; ++col)
        {
          Cell cell = tbl.GetCell(rowNum, col);
          if (cell.bkcolor != -1)
          {
            // With shading, each RGB component of the color-table entry is scaled by (1 - shdng);
            // for r = 255 and shdng = 0.25 the red part is 1 × 0.75, written ".750" because the
            // "#" drops the leading zero.
            if (cell.shdng != -1D)
              strHeader.Add(string.Format("{0} {1} {2}", ((float) (((ColorOne) colors.ColorTable[cell.bkcolor]).r / 255D) * (1D - cell.shdng)).ToString("#.000", (IFormatProvider) new System.Globalization.CultureInfo("")), ((float) (((ColorOne) colors.ColorTable[cell.bkcolor]).g / 255D) * (1D - cell.shdng)).ToString("#.000", (IFormatProvider) new System.Globalization.CultureInfo("")), ((float) (((ColorOne) colors.ColorTable[cell.bkcolor]).b / 255D) * (1D - cell.shdng)).ToString("#.000", (IFormatProvider) new System.Globalization.CultureInfo(""))));
            else
              strHeader.Add(colors.GetColorByNum(cell.bkcolor));
            strHeader.Add(" rg\r");
          }
          else if (cell.shdng != -1D)
            strHeader.Add(((double) (1D - cell.shdng)).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")) + " g\r");
          else
            strHeader.Add("1 g\r");
          // Only a cell with neither a background color nor shading reaches continue; it has
          // already emitted "1 g" (white) but gets no rectangle. A cell with shading alone was
          // given the gray level 1 - shdng and is filled.
          if (cell.bkcolor == -1 && cell.shdng == -1D)
            continue;
          // While the current parse position tf.posRtf lies before the recorded close of a shape
          // or shape group, y is taken relative to tf.shpTop; x is the same in both branches.
          if (tf.shpPosClose > tf.posRtf || tf.shpGrpPosClose > tf.posRtf)
          {
            strHeader.Add(cell.x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" ");
            strHeader.Add((cell.y1 - tf.shpTop).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" ");
          }
          else
          {
            strHeader.Add(cell.x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" ");
            strHeader.Add(cell.y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" ");
          }
          // re takes a size, not a far corner, so width and height are corner differences; x1 = 72
          // and x2 = 144 give "72.00".
          strHeader.Add((cell.x2 - cell.x1).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
          strHeader.Add(" ");
          strHeader.Add((cell.y2 - cell.y1).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
          strHeader.Add(" ");
          strHeader.Add("re f\r");
        }
      }
      strHeader.Add("Q\r");
      return strHeader;
    }
  
    /// <summary>
    /// Turns one border segment into stroke operators: it orders the endpoints, doubles the width
    /// and lets the border type choose a single line, two parallel lines or a run of short pieces.
    /// It emits no color or line width; DrawBorderTable writes RG and w before calling, and any
    /// unmatched border type is drawn as one solid line.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ByteClass GetLineColor(Cell.eBorder borderType, double width, float x1, float y1, float x2, float y2)
    {
      // Ordering the endpoints lets callers pass a segment in either direction (DrawBorderTable
      // passes side 3 from x2 to x1) and lets the dash loops below walk only upward.
      if (x1 > x2)
      {
        float tmp = x2;
        x2 = x1;
        x1 = tmp;
      }
      if (y1 > y2)
      {
        float tmp = y2;
        y2 = y1;
        y1 = tmp;
      }
      // The doubled width only sets offsets and dash spacing; the stroke width in the stream stays
      // whatever w was last emitted.
      width = width * 2D;
      ByteClass ar = new ByteClass(1024);
      // 0 J selects butt caps, so each piece ends exactly at its computed point.
      ar.Add(" 0 J ");
      if (borderType == Cell.eBorder.Solid_brdrs)
      {
        ar.Add(x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add(y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("m ");
        ar.Add(x2.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add(y2.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("l S\r");
      }
      else if (borderType == Cell.eBorder.Double_brdrdb)
      {
        float kolx = 0.0f;
        float koly = 0.0f;
        if ((double) x1 < (double) x2)
          koly = (float) width / 2f;
        if ((double) y1 < (double) y2)
          kolx = (float) width / 2f;
        ar.Add((x1 + kolx).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add((y1 + koly).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("m ");
        ar.Add((x2 + kolx).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add((y2 + koly).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("l S\r");
        ar.Add((x1 - kolx).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add((y1 - koly).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("m ");
        ar.Add((x2 - kolx).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add((y2 - koly).ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("l S\r");
      }
      else if (borderType == Cell.eBorder.Dashed_brdrdash)
      {
        // Dashes are 2w long with 2w gaps, where w is the doubled width. x1/y1 serve as the
        // running dash end: pushed 2w past the start, clamped to x2/y2, drawn, then pushed 2w more
        // to the next start. Width 0.5 from x 0 to 10 gives 0–2, 4–6 and 8–10. On a horizontal
        // segment the inner loop runs once per dash, on a vertical one the outer loop runs once.
        // The loops advance only with a positive width; DrawBorderTable calls only for nonzero
        // widths.
        for (float startx1 = x1; (double) startx1 <= (double) x2; startx1 += (float) ((double) width * 4.0))
        {
          for (float starty1 = y1; (double) starty1 <= (double) y2; starty1 += (float) ((double) width * 4.0))
          {
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 2.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 2.0);
            if ((double) x1 > (double) x2)
              x1 = x2;
            if ((double) y1 > (double) y2)
              y1 = y2;
            ar.Add(startx1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(starty1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("m ");
            ar.Add(x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("l S\r");
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 2.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 2.0);
          }
        }
      }
      else if (borderType == Cell.eBorder.Dashed_brdrdashsm)
      {
        // Same walk with a 3w period: the end moves 2w before drawing and 1w after, giving 2w
        // dashes and 1w gaps; for w = 1 from 0 to 5 that is 0–2 and 3–5.
        for (float startx1 = x1; (double) startx1 <= (double) x2; startx1 += (float) ((double) width * 3.0))
        {
          for (float starty1 = y1; (double) starty1 <= (double) y2; starty1 += (float) ((double) width * 3.0))
          {
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 2.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 2.0);
            if ((double) x1 > (double) x2)
              x1 = x2;
            if ((double) y1 > (double) y2)
              y1 = y2;
            ar.Add(startx1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(starty1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("m ");
            ar.Add(x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("l S\r");
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 1.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 1.0);
          }
        }
      }
      else if (borderType == Cell.eBorder.Dots_brdrdot)
      {
        // Halving undoes the earlier doubling, so the pieces use the border's own width w: each is
        // w long and starts 2w after the previous one, so a 0.5 border gives pieces 0.5 long every
        // 1.0.
        width = width / 2.0;
        for (float startx1 = x1; (double) startx1 <= (double) x2; startx1 += (float) ((double) width * 2.0))
        {
          for (float starty1 = y1; (double) starty1 <= (double) y2; starty1 += (float) ((double) width * 2.0))
          {
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 1.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 1.0);
            if ((double) x1 > (double) x2)
              x1 = x2;
            if ((double) y1 > (double) y2)
              y1 = y2;
            ar.Add(startx1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(starty1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("m ");
            ar.Add(x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add(y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            ar.Add(" ");
            ar.Add("l S\r");
            if ((double) x1 < (double) x2)
              x1 += (float) ((double) width * 1.0);
            if ((double) y1 < (double) y2)
              y1 += (float) ((double) width * 1.0);
          }
        }
      }
      else
      {
        // Any other border type falls back to the same single line as the solid case.
        ar.Add(x1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add(y1.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("m ");
        ar.Add(x2.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add(y2.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
        ar.Add(" ");
        ar.Add("l S\r");
      }
      return ar;
    }

    /// <summary>
    /// Strokes the four sides of every cell in row tbl.r. It closes the running text object with
    /// ET, draws inside q/Q and reopens text with BT, so its output belongs between the caller's BT
    /// and ET. Stroke color and width are re-emitted only when a side needs values different from
    /// the last ones written, which keeps the stream short when neighbouring borders match.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ByteClass DrawBorderTable(Colors colors, TextFormat tf, PageProperties pg)
    {
      ByteClass strHeader = new ByteClass();
      int rowNum = tbl.r;
      int CurColor = 0;
      double CurWidth = 0.5;
      float fBottomFooter = 0.0f;
      fBottomFooter += this.GetFooterMarginDelta(tf.numPageInSect, tf);
      strHeader.Add("ET\r");
      strHeader.Add("q\r");
      // Starting with color 0 at width 0.5 means a first side with those values needs no extra
      // operators.
      strHeader.Add(colors.GetColorByNum(CurColor));
      strHeader.Add(" RG ");
      strHeader.Add(CurWidth.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
      strHeader.Add(" w ");
      for (int col = 0; col < ((ArrayList) tbl.arTrow[tbl.r]).Count; ++col)
      {
        Cell cell = tbl.GetCell(rowNum, col);
        // A side is drawn only when it has a color and a nonzero width. Side 1 is horizontal along
        // y1, stretched by half of side 0's width to the left and half of side 2's width to the
        // right to cover the corners; widths 1 and 2 extend it by 0.5 and 1.0.
        if (cell.color[1] != -1 && cell.width[1] != 0.0)
        {
          // The comparison is with the values last emitted, which may come from any earlier side
          // or cell, so CurColor and CurWidth always match the stream's current state.
          if (cell.color[1] != CurColor || cell.width[1] != CurWidth)
          {
            CurColor = cell.color[1];
            CurWidth = cell.width[1];
            strHeader.Add(colors.GetColorByNum(CurColor));
            strHeader.Add(" RG ");
            strHeader.Add(CurWidth.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" w ");
          }
          // Inside an open shape or shape group y is made relative to tf.shpTop, by the same test
          // ByteDrawTable uses.
          if (tf.shpGrpPosClose > tf.posRtf || tf.shpPosClose > tf.posRtf)
            strHeader.Add(this.GetLineColor(cell.borderType[1], cell.width[1], cell.x1 - (float) cell.width[0] / 2f, cell.y1 - tf.shpTop, cell.x2 + (float) cell.width[2] / 2f, cell.y1 - tf.shpTop));
          else
            strHeader.Add(this.GetLineColor(cell.borderType[1], cell.width[1], cell.x1 - (float) cell.width[0] / 2f, cell.y1, cell.x2 + (float) cell.width[2] / 2f, cell.y1));
        }
        // Side 0 is vertical along x1; it runs from y1 offset by half of side 1's width to y2
        // offset by half of side 3's width, so it meets the horizontal sides.
        if (cell.color[0] != -1 && cell.width[0] != 0.0)
        {
          if (cell.color[0] != CurColor || cell.width[0] != CurWidth)
          {
            CurColor = cell.color[0];
            CurWidth = cell.width[0];
            strHeader.Add(colors.GetColorByNum(CurColor));
            strHeader.Add(" RG ");
            strHeader.Add(CurWidth.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" w ");
          }
          if (tf.shpGrpPosClose > tf.posRtf || tf.shpPosClose > tf.posRtf)
            strHeader.Add(this.GetLineColor(cell.borderType[0], cell.width[0], cell.x1, cell.y1 - tf.shpTop + (float) cell.width[1] / 2f, cell.x1, cell.y2 - tf.shpTop - (float) cell.width[3] / 2f));
          else
            strHeader.Add(this.GetLineColor(cell.borderType[0], cell.width[0], cell.x1, cell.y1 + (float) cell.width[1] / 2f, cell.x1, cell.y2 - (float) cell.width[3] / 2f));
        }
        // Side 2 is the vertical line along x2, with the same end offsets as side 0.
        if (cell.color[2] != -1 && cell.width[2] != 0.0)
        {
          if (cell.color[2] != CurColor || cell.width[2] != CurWidth)
          {
            CurColor = cell.color[2];
            CurWidth = cell.width[2];
            strHeader.Add(colors.GetColorByNum(CurColor));
            strHeader.Add(" RG ");
            strHeader.Add(CurWidth.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" w ");
          }
          if (tf.shpGrpPosClose > tf.posRtf || tf.shpPosClose > tf.posRtf)
            strHeader.Add(this.GetLineColor(cell.borderType[2], cell.width[2], cell.x2, cell.y1 - tf.shpTop + (float) cell.width[1] / 2f, cell.x2, cell.y2 - tf.shpTop - (float) cell.width[3] / 2f));
          else
            strHeader.Add(this.GetLineColor(cell.borderType[2], cell.width[2], cell.x2, cell.y1 + (float) cell.width[1] / 2f, cell.x2, cell.y2 - (float) cell.width[3] / 2f));
        }
        // Side 3 is horizontal along y2 and is passed right to left, from x2 plus half of side 2's
        // width to x1 minus half of side 0's width; GetLineColor reorders the ends.
        if (cell.color[3] != -1 && cell.width[3] != 0.0)
        {
          if (cell.color[3] != CurColor || cell.width[3] != CurWidth)
          {
            CurColor = cell.color[3];
            CurWidth = cell.width[3];
            strHeader.Add(colors.GetColorByNum(CurColor));
            strHeader.Add(" RG ");
            strHeader.Add(CurWidth.ToString("#.00", (IFormatProvider) new System.Globalization.CultureInfo("")));
            strHeader.Add(" w ");
          }
          if (tf.shpGrpPosClose > tf.posRtf || tf.shpPosClose > tf.posRtf)
            strHeader.Add(this.GetLineColor(cell.borderType[3], cell.width[3], cell.x2 + (float) cell.width[2] / 2f, cell.y2 - tf.shpTop, cell.x1 - (float) cell.width[0] / 2f, cell.y2 - tf.shpTop));
          else
            strHeader.Add(this.GetLineColor(cell.borderType[3], cell.width[3], cell.x2 + (float) cell.width[2] / 2f, cell.y2, cell.x1 - (float) cell.width[0] / 2f, cell.y2));
        }
      }
      // Q restores the stroke state from before this method, then text output resumes with BT.
      strHeader.Add("Q\r");
      strHeader.Add("BT \r");
      return strHeader;
    }
    
    /// <summary>
    /// Lays out the text of cell (row, col) of this.tbl. It points the page margins and cursor at
    /// the cell's inner area, parses the cell's byte range in arHead with a separate Parser, then
    /// restores the margins. tbl_nep holds a one-row copy of the current row; its cells receive
    /// updated btext positions, any unfinished nested table and a TextFormat snapshot. The result
    /// holds the nested parser's output, or is empty when the cell has no end position.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ByteClass NestedTableHandle(int row, int col, Fonts fonts, Colors colors, Pictures pictures, TextFormat tf, PageProperties pg, byte[] arHead, XRef o, CTextStyle textStyle, CPageStyle pageStyle, Table tbl_nep)
    {
      tf.arColorBkWidth.Clear();
      Cell cell = (Cell) ((ArrayList) this.tbl.arTrow[row])[col];
      // The text area starts to the right of the left border, at x1 plus side 0's width.
      float curx1 = cell.x1;
      curx1 += (float) cell.width[0];
      float cury = cell.y1;
      float curx2 = cell.x2;
      // A NoWrap cell may extend over following cells that hold no text. Its right edge becomes
      // the x2 of the last empty cell before the next cell with text. If every cell to the end of
      // the row is empty, or this is the last column, the edge is the page's right margin. With
      // four columns, NoWrap cell 1, empty cell 2 and filled cell 3, the edge is cell 2's x2.
      if (cell.NoWrap)
      {
        if (col + 1 == this.tbl.cn)
          curx2 = (float) pg.pageWidth - (float) pg.pageMarginRight;
        else
        {
          for (int col_temp = col + 1; col_temp < this.tbl.cn; ++col_temp)
          {
            Cell cell_temp = this.tbl.GetCell(row, col_temp);
            if (!cell_temp.TextNotExsist)
            {
              curx2 = this.tbl.GetCell(row, col_temp - 1).x2;
              break;
            }
            if (col_temp + 1 == this.tbl.cn)
              curx2 = (float) pg.pageWidth - (float) pg.pageMarginRight;
          }
        }
      }
      int beginnested = cell.btext;
      int endnested = cell.etext;
      // An etext of -1 means no end position was recorded. In column 0 the whole row is dropped
      // and the row counters rewound; in a later column only this cell is removed. Either way
      // nothing is drawn.
      if (endnested == -1 && col == 0)
      {
        this.tbl.arTrow.RemoveAt(row);
        --this.tbl.r;
        this.tbl.c = 0;
        this.tbl.flag = -1;
        return new ByteClass();
      }
      if (endnested == -1)
      {
        ((ArrayList) this.tbl.arTrow[row]).RemoveAt(col);
        --this.tbl.c;
        return new ByteClass();
      }
      ByteClass streamCell = new ByteClass();
      // pgCopy keeps the original margins, which are overwritten for the cell below and restored
      // after parsing.
      PageProperties pgCopy = new PageProperties(pg);
      // tbl_nep is reset when it was built for another row; when empty it takes this.tbl's
      // settings through TableCopy but only a single empty row.
      if (this.tbl.r != tbl_nep.r)
        tbl_nep.Clear();
      if (tbl_nep.arTrow.Count == 0 && this.tbl.arTrow.Count != 0)
      {
        this.tbl.TableCopy(tbl_nep);
        tbl_nep.arTrow.Clear();
        tbl_nep.arTrow.Add((object) new ArrayList());
      }
      Cell newcell = new Cell();
      // Each call appends at most one cell and then indexes col, so calls are expected column by
      // column from 0.
      if (((ArrayList) tbl_nep.arTrow[0]).Count < ((ArrayList) this.tbl.arTrow[this.tbl.r]).Count)
        ((ArrayList) tbl_nep.arTrow[0]).Add((object) newcell);
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).x1 = cell.x1;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).x2 = cell.x2;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).y1 = (float) pg.pageHeight - (float) pg.pageMarginTop - this.GetHeaderMarginDelta(tf.numPageInSect, tf.sectNumber, tf);
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).y2 = (float) pg.pageHeight - (float) pg.pageMarginTop - this.GetHeaderMarginDelta(tf.numPageInSect, tf.sectNumber, tf);
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).brdr = cell.brdr;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).mrg = cell.mrg;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).mrg2 = cell.mrg2;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).mrgv = cell.mrgv;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).btext = cell.btext;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).etext = cell.etext;
      // The carried cell keeps this cell's x range, borders, merge flags, text range and colors.
      // Its y1 and y2, set above, sit at the top of the text area: page height minus top margin
      // minus the header delta.
      for (int q = 0; q < 4; ++q)
      {
        ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).color[q] = cell.color[q];
        ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).width[q] = cell.width[q];
      }
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).bkcolor = cell.bkcolor;
      ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).shdng = cell.shdng;
      // The parse position is set one byte before the cell's btext.
      tf.posRtf = beginnested - 1;
      // Margins are narrowed to the cell plus padding and truncated to int, and a left padding
      // below 1 still adds 1. pageWidth 612, curx2 300 and right padding 5 give a right margin of
      // 317.
      pg.pageMarginLeft = (int) curx1 + (int) this.tbl.pad[0];
      if ((int) this.tbl.pad[0] < 1)
        ++pg.pageMarginLeft;
      pg.pageMarginRight = (int) pg.pageWidth - (int) curx2 + (int) this.tbl.pad[2];
      // The cursor starts at the cell's y1 minus pad[1], at the new left margin.
      pg.cury = cury - (int) this.tbl.pad[1];
      pg.curx = pg.pageMarginLeft;
      this.GetAlignmentPar(arHead, beginnested, tf, pg, textStyle);
      Parser nestedstream = new Parser();
      Table newtbl = new Table();
      // flagout stays 2 when the cell is not parsed, which leads to the flagout == 2 branch below
      // unless newtbl or the carried cell holds a nested table.
      int flagout = 2;
      // Cells with mrgv equal to 1 are not parsed; their y2 is copied from the cell above in the
      // same column, and row 0 keeps its own. Other cells are parsed one nesting level deeper,
      // with itap saved and restored around the call.
      if (cell.mrgv != 1)
      {
        ++tf.nesting;
        tf.nestingLastRow = tf.nesting;
        tf.endLinePar = true;
        int oldTapInSectPar = tf.itap;
        tf.maxHeigthLine = 0;
        // A nested table left unfinished in this cell earlier is copied into newtbl so the nested
        // parse can continue it.
        if (((Cell) ((ArrayList) this.tbl.arTrow[row])[col]).nested_table_in_next_page != null)
          ((Cell) ((ArrayList) this.tbl.arTrow[row])[col]).nested_table_in_next_page.TableCopy(newtbl);
        // The nested Parser writes to its own toStream and is given endnested + 2 along with the
        // shared o, fonts, colors, tf and pg. Afterwards R6fsXiG7K2q, wfSsXRWnrgX, UxKsX2X3Qqh and
        // gOLsXmJH6mR are called on the shared tf and pg in that order.
        flagout = nestedstream.Parse(o, arHead, fonts, colors, pictures, pg, tf, endnested + 2, textStyle, pageStyle, newtbl);
        this.R6fsXiG7K2q(tf, pg);
        this.wfSsXRWnrgX(tf, pg);
        this.UxKsX2X3Qqh(tf, pg);
        this.gOLsXmJH6mR(arHead, tf, pg, textStyle);
        // When the nested text set no line height, the item of the last entry in tf.arFs is used
        // instead.
        if (tf.maxHeigthLine == 0)
          tf.maxHeigthLine = ((PosStruct) tf.arFs[tf.arFs.Count - 1]).item;
        tf.itap = oldTapInSectPar;
        --tf.nesting;
        // The cell's bottom becomes the y where the nested cursor ended.
        cell.y2 = pg.cury;
      }
      else if (row != 0)
        cell.y2 = this.tbl.GetCell(row - 1, col).y2;
      // The parse position moves to one byte before etext, and the page margins are restored from
      // pgCopy.
      tf.posRtf = endnested - 1;
      pg.pageMarginLeft = pgCopy.pageMarginLeft;
      pg.pageMarginRight = pgCopy.pageMarginRight;
      bool thisCellNested = false;
      // thisCellNested marks a carried cell that still holds a non-empty unfinished nested table.
      if (tbl_nep.arTrow.Count > 0 && ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).nested_table_in_next_page != null && ((Cell) ((ArrayList) tbl_nep.arTrow[0])[col]).nested_table_in_next_page.arTrow.Count > 0)
        thisCellNested = true;
      // Only on the last column (c + 1 == cn) are rows of newtbl dropped in which every cell has
      // btext equal to etext. k is stepped back after a removal so the following row is not
      // skipped.
      if (this.tbl.c + 1 == this.tbl.cn)
      {
        for (int k = 0; k < newtbl.arTrow.Count; ++k)
        {
          bool delete = true;
          for (int col2 = 0; col2 < ((ArrayList) newtbl.arTrow[k]).Count; ++col2)
          {
            Cell cell_ = (Cell) ((ArrayList) newtbl.arTrow[k])[col2];
            if (cell_.btext != cell_.etext)
              delete = false;
          }
          if (delete)
          {
            newtbl.arTrow.RemoveAt(k);
            --k;
          }
        }
      }
      // When flagout is 1, y2 comes from newtbl.bx and the carried cell resumes at
      // newtbl.posStartTbl from the top of the text area. Otherwise the carried cell resumes one
      // byte after the etext of this column in newtbl's first row.
      if (flagout == 1 || newtbl.arTrow.Count > 0 || thisCellNested)
      {
        if (flagout == 1)
        {
          cell.y2 = (float) newtbl.bx;
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).y1 = (float) pg.pageHeight - (float) pg.pageMarginTop - this.GetHeaderMarginDelta(tf.numPageInSect, tf.sectNumber, tf);
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).btext = newtbl.posStartTbl;
        }
        else if (newtbl.arTrow.Count > 0 && ((ArrayList) newtbl.arTrow[0]).Count > col)
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).btext = ((Cell) ((ArrayList) newtbl.arTrow[0])[col]).etext + 1;
        // newtbl is copied into a fresh table on the carried cell, and tf is copied into the
        // cell's tf_cell.
        if (tbl_nep.arTrow.Count > 0 && newtbl.arTrow.Count > 0)
        {
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).nested_table_in_next_page = new Table();
          newtbl.TableCopy(((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).nested_table_in_next_page);
        }
        if (newtbl.arTrow.Count > 0 && ((ArrayList) newtbl.arTrow[0]).Count > col && ((Cell) ((ArrayList) newtbl.arTrow[0])[col]).nested_table_in_next_page != null)
        {
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).nested_table_in_next_page = new Table();
          newtbl.TableCopy(((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).nested_table_in_next_page);
        }
        ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).tf_cell = new TextFormat();
        ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).tf_cell.TextFormatCopy(tf);
      }
      else if (flagout == 2)
      {
        // The carried cell's btext is set to its etext, then both are moved forward to the next
        // backslash byte in arHead. Running past the end of arHead throws, and the empty catch
        // leaves the positions where they stopped.
        if (((ArrayList) tbl_nep.arTrow[0]).Count > col)
        {
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).y1 = (float) pg.pageHeight - (float) pg.pageMarginTop - this.GetHeaderMarginDelta(tf.numPageInSect, tf.sectNumber, tf);
          ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).btext = ((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).etext;
          try
          {
            while ((char) arHead[((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).btext] != '\\')
            {
              ++((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).btext;
              ++((Cell) (tbl_nep.arTrow[0] as ArrayList)[col]).etext;
            }
          }
          catch
          {
          }
        }
        // On the last column the parse position jumps to tbl.posEndRow.
        if (this.tbl.c + 1 == this.tbl.cn)
          tf.posRtf = this.tbl.posEndRow;
      }
      // streamCell starts empty, so the result is the nested parser's toStream alone.
      streamCell.AddToStart(nestedstream.toStream);
      return streamCell;
    }

    /// <summary>
    /// Returns the extra top space of a header in section secnum, decided by the first header
    /// stream longer than 10 bytes. When flag is 0 the order is streamHeaderf, streamHeader,
    /// streamHeaderr, streamHeaderl; otherwise streamHeaderf is skipped. Callers pass
    /// tf.numPageInSect as flag, and the result is 0 when no stream qualifies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private float GetHeaderMarginDelta(int flag, int secnum, TextFormat tf)
    {
      float deltaHF;
      deltaHF = 0.0f;
      if (flag == 0)
      {
        if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeaderf.len > 10)
          deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderfMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeader.len > 10)
          deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeaderr.len > 10)
          deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderrMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeaderl.len > 10)
          deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderlMargin;
      }
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeader.len > 10)
        deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderMargin;
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeaderr.len > 10)
        deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderrMargin;
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamHeaderl.len > 10)
        deltaHF = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addHeaderlMargin;
      return deltaHF;
    }
    
    /// <summary>
    /// Uses the same rule for footers in section tf.sectNumber, then adds the addUpY of every entry
    /// in tf.arFootnote. A footer margin of 20 and footnotes with 12 and 8 give 40.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private float GetFooterMarginDelta(int flag, TextFormat tf)
    {
      int secnum = tf.sectNumber;
      float deltaFooter = 0.0f;
      if (flag == 0)
      {
        if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooterf.len > 10)
          deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterfMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooter.len > 10)
          deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooterr.len > 10)
          deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterrMargin;
        else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooterl.len > 10)
          deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterlMargin;
      }
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooter.len > 10)
        deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterMargin;
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooterr.len > 10)
        deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterrMargin;
      else if (((HeaderFooterStruct) tf.HeaderFooter[secnum]).streamFooterl.len > 10)
        deltaFooter = ((HeaderFooterStruct) tf.HeaderFooter[secnum]).addFooterlMargin;
      float AddMarginForFootnot = 0.0f;
      for (int i = 0; i < tf.arFootnote.Count; ++i)
        AddMarginForFootnot += ((FootNote) tf.arFootnote[i]).addUpY;
      return deltaFooter + AddMarginForFootnot;
    }
  }
}
