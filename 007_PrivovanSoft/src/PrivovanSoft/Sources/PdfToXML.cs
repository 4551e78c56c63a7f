/*
 * Turns the text and tables found on a PDF page into XML. ParsePage runs the inherited
 * page-analysis steps and gathers the detected tables. When enabled, it also gathers a table
 * rebuilt from the page's free text. FillXmlTables then writes each table as table, row and cell
 * elements under a page element. ConvertCTBlockToTable builds the free-text table by snapping each
 * leaf text block of a partition tree to shared left, top, right and bottom edges, then turning
 * the edges still in use into grid lines. All pages accumulate under one root element of a single
 * XmlDocument, which GetDocument returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pdf.Reader;
using System.Xml;

namespace PrivovanSoft.Sources
{
    class PdfToXML : PdfPageConverter
    {
        /// <summary>
        /// A leaf text block together with the edges chosen for it. gl and ct are set by the
        /// left/top pass, and gr and cb by the right/bottom pass. Each pass fills its own list of
        /// these. The inherited frame bounds keep the edge values first picked, even if the edge is
        /// later moved.
        /// </summary>
        private class TmpMergedRegion : CFrame
        {
            public CTextBlock txt;
            public TmpEdge gl;
            public TmpEdge gr;
            public TmpEdge ct;
            public TmpEdge cb;
        }
        /// <summary>
        /// A candidate grid line at coordinate val. rv counts the leaves that claimed it during the
        /// first assignment and never goes down. lv rises and falls as regions move onto or off it,
        /// and is set to zero when a lone user leaves. Only edges with lv above zero become table
        /// lines.
        /// </summary>
        private class TmpEdge
        {
            public int lv;
            public int rv;
            public float val;
        }

        XmlDocument doc;
        /// <summary>
        /// Root element created in the constructor; every page element is appended under it.
        /// </summary>
        XmlNode node;
        PdfFocus.CXmlOptions options;
        /// <summary>
        /// Creates the document and its root element, named by NodeLevel1, and gives the inherited
        /// shape container and load options empty defaults.
        /// </summary>
        public PdfToXML(PdfFocus.CXmlOptions opts)
        {
            doc = new XmlDocument();
            options = opts;
            node = NewXmlElementNode(doc, options.NodeLevel1);
            _shapeItems = new CBlock();
            _options = new PdfLoadOptions();
        }

        /// <summary>
        /// Lays out a region's text again. The existing frames move into a temporary block and the
        /// region's list is emptied, so FillColumnText can refill it from that block using the
        /// region's text angle. The result is then sorted vertically.
        /// </summary>
        protected override void FillCellText(CMergedRegion v)
        {
            CTextBlock txt = new CTextBlock();
            txt.list = v.text.list;

            v.text.list = new List<CFrame>();
            FillColumnText(v.text, txt, v.TextAngle);

            v.text.SortByVertically(false);
        }

        protected XmlAttribute NewXmlAttribute(string name, string value)
        {
            XmlAttribute attr = doc.CreateAttribute(name);
            attr.Value = value;
            return attr;
        }
        /// <summary>
        /// Creates a node owned by doc and appends it to parent, so each returned node is already
        /// in the tree. With the document itself as parent, the node becomes the root element.
        /// </summary>
        protected XmlNode NewXmlNode(XmlNode parent, XmlNodeType type, string name)
        {
            XmlNode node = doc.CreateNode(type, name, null);
            parent.AppendChild(node);
            return node;
        }
        protected XmlNode NewXmlElementNode(XmlNode parent, string name)
        {
            return NewXmlNode(parent, XmlNodeType.Element, name);
        }

        void FillXmlText(XmlNode node, char s)
        {
            // Setting InnerText replaces the element's children with a single text node holding
            // the old text plus this character.
            node.InnerText += s.ToString();
        }
        void FillXmlText(XmlNode node)
        {
            FillXmlText(node, ' ');
        }

        /// <summary>
        /// Writes a block as plain text. Lines are joined by single spaces, and a space goes
        /// between chunks only at a visible gap or a word boundary.
        /// </summary>
        void FillXmlText(XmlNode node, CTextBlock txt)
        {
            for (int j = 0; j < txt.ItemsCount; j++)
            {
                CTextLine line = txt[j] as CTextLine;
                for (int k = 0; k < line.ItemsCount; k++)
                {
                    CChunk chunk = line[k] as CChunk;
                    chunk.PdfFont.GetSpaceWidth(chunk.FontSize);
                    float spcwdt = chunk.PdfFont.GetPdfSpaceWidth(chunk.FontSize);

                    // A run of filled-space chunks collapses to one space. For chunks [a, sp, sp,
                    // b] with k at the first sp, the inner loop stops at k=3 (b) and one space is
                    // written.
                    if (chunk.IsFilledSpace)
                    {
                        k++;
                        for (; k < line.ItemsCount; k++)
                        {
                            if (!((line[k] as CChunk).IsFilledSpace))
                                break;
                        }
                        FillXmlText(node);
                        // Steps back one so the outer loop's k++ lands on the first non-space
                        // chunk instead of skipping it.
                        k--;
                        continue;
                    }

                    bool dospace = false;
                    if (k < line.ItemsCount - 1)
                    {
                        CChunk next = line[k + 1] as CChunk;
                        float pos_diff = next.Left - chunk.Right;
                        if (pos_diff > 0)
                        {
                            // A space is added when the gap to the next chunk is at least
                            // spacefactor times the font's space width, or when either chunk marks
                            // a word edge and the next one is not itself a filled space (that run
                            // adds its own space).
                            if (pos_diff >= spcwdt * spacefactor
                                || ((next.FirstInWord || chunk.LastInWord) && !next.IsFilledSpace))
                            {
                                dospace = true;
                            }
                        }
                    }
                    // The chunk's character code is written directly as one character.
                    FillXmlText(node, (char)chunk.chunk);
                    if (dospace)
                        FillXmlText(node);
                }

                // Lines are separated by one space; no separator follows the last line.
                if (j < txt.ItemsCount - 1)
                    FillXmlText(node);
            }
        }

        /// <summary>
        /// Orders edges by coordinate for List.Sort; ComparisonDesc reverses the order.
        /// </summary>
        static int ComparisonAsc(TmpEdge a, TmpEdge b)
        {
            return a.val.CompareTo(b.val);
        }
        static int ComparisonDesc(TmpEdge a, TmpEdge b)
        {
            return -a.val.CompareTo(b.val);
        }
        /// <summary>
        /// Walks the partition tree and, for each leaf (order None), picks the left and top edges
        /// its cell will start from. thr_l and thr_t are limits a leaf must not pass: the parent's
        /// own bounds, or the neighbouring sibling's near side.
        /// </summary>
        void ExtendTable1(List<TmpMergedRegion> destList, CTextBlock txt, List<TmpEdge> lefts, List<TmpEdge> tops, float thr_l, float thr_t, bool ignore_order)
        {
            switch (txt.order)
            {
                default:
                    return;

                case EOrder.Horizontal:
                    for (int j = 0; j < txt.ItemsCount; j++)
                    {
                        // The first child keeps the parent's limits and may sit exactly on them;
                        // later children are limited by the previous sibling.
                        if (j == 0)
                        {
                            ExtendTable1(destList, txt[j] as CTextBlock, lefts, tops, thr_l, thr_t, true);
                        }
                        else
                        {
                            ExtendTable1(destList, txt[j] as CTextBlock, lefts, tops, txt[j - 1].Right, thr_t, false);
                        }
                    }
                    break;

                case EOrder.Vertical:
                    for (int j = 0; j < txt.ItemsCount; j++)
                    {
                        if (j == 0)
                        {
                            ExtendTable1(destList, txt[j] as CTextBlock, lefts, tops, thr_l, thr_t, true);
                        }
                        else
                        {
                            ExtendTable1(destList, txt[j] as CTextBlock, lefts, tops, thr_l, txt[j - 1].Bottom, false);
                        }
                    }
                    break;

                // Leaf: records a region and assigns it edges from the shared lists.
                case EOrder.None:
                    TmpMergedRegion r = new TmpMergedRegion();
                    destList.Add(r);
                    r.txt = txt;

                    EOrder porder = txt.parent.order;

                    // lefts is sorted ascending, so the first match is the leftmost edge beyond
                    // thr_l that is not right of the block's own Left, stretching the cell left as
                    // far as the neighbour allows.
                    foreach (TmpEdge e in lefts)
                    {
                        // Because && binds tighter than ||, an edge equal to thr_l is accepted
                        // only when ignore_order is set and the parent is horizontal, or when the
                        // parent is vertical.
                        if (e.val > thr_l
                            || (ignore_order && porder == EOrder.Horizontal || porder == EOrder.Vertical)
                            && e.val == thr_l)
                        {
                            if (e.val <= txt.Left)
                            {
                                r.gl = e;
                                r.Left = e.val;
                                // The chosen edge gets one more current use (lv) and one more
                                // initial claim (rv); later passes rely on both counts.
                                e.lv++;
                                e.rv++;
                                break;
                            }
                        }
                    }

                    // tops are scanned from the highest value down, taking the highest top below
                    // thr_t that is not below the block's own Top. The equality rule mirrors the
                    // left-edge rule with the parent orders swapped.
                    for (int i = tops.Count - 1; i >= 0; i--)
                    {
                        TmpEdge t = tops[i];
                        if (t.val < thr_t
                            || (ignore_order && porder == EOrder.Vertical || porder == EOrder.Horizontal)
                            && t.val == thr_t)
                        {
                            if (t.val >= txt.Top)
                            {
                                r.ct = t;
                                r.Top = t.val;
                                t.lv++;
                                t.rv++;
                                break;
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Mirror of ExtendTable1 for right and bottom edges. Children are limited by the next
        /// sibling's near side, and the last child keeps the parent's limits. It visits children in
        /// the same order, so leaves reach destList in the same sequence as in ExtendTable1, which
        /// the pairing in ConvertCTBlockToTable depends on.
        /// </summary>
        void ExtendTable2(List<TmpMergedRegion> destList, CTextBlock txt, List<TmpEdge> rights, List<TmpEdge> bottoms, float thr_r, float thr_b, bool ignore_order)
        {
            switch (txt.order)
            {
                default:
                    return;

                case EOrder.Horizontal:
                    for (int j = 0; j < txt.ItemsCount; j++)
                    {
                        if (j == txt.ItemsCount - 1)
                        {
                            ExtendTable2(destList, txt[j] as CTextBlock, rights, bottoms, thr_r, thr_b, true);
                        }
                        else
                        {
                            ExtendTable2(destList, txt[j] as CTextBlock, rights, bottoms, txt[j + 1].Left, thr_b, false);
                        }
                    }
                    break;

                case EOrder.Vertical:
                    for (int j = 0; j < txt.ItemsCount; j++)
                    {
                        if (j == txt.ItemsCount - 1)
                        {
                            ExtendTable2(destList, txt[j] as CTextBlock, rights, bottoms, thr_r, thr_b, true);
                        }
                        else
                        {
                            ExtendTable2(destList, txt[j] as CTextBlock, rights, bottoms, thr_r, txt[j + 1].Top, false);
                        }
                    }
                    break;

                case EOrder.None:
                    TmpMergedRegion r = new TmpMergedRegion();
                    destList.Add(r);
                    r.txt = txt;

                    EOrder porder = txt.parent.order;

                    // Scanning rights from the highest value picks the rightmost edge before thr_r
                    // that is not left of the block's Right; bottoms ascending give the lowest
                    // bottom above thr_b.
                    for (int j = rights.Count - 1; j >= 0; j--)
                    {
                        TmpEdge e = rights[j];
                        if (e.val < thr_r
                            || (ignore_order && porder == EOrder.Horizontal || porder == EOrder.Vertical)
                            && e.val == thr_r)
                        {
                            if (e.val >= txt.Right)
                            {
                                r.gr = e;
                                r.Right = e.val;
                                e.lv++;
                                e.rv++;
                                break;
                            }
                        }
                    }

                    foreach (TmpEdge t in bottoms)
                    {
                        if (t.val > thr_b
                            || (ignore_order && porder == EOrder.Vertical || porder == EOrder.Horizontal)
                            && t.val == thr_b)
                        {
                            if (t.val <= txt.Bottom)
                            {
                                r.cb = t;
                                r.Bottom = t.val;
                                t.lv++;
                                t.rv++;
                                break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds free text as a grid table. The text is partitioned, every leaf is snapped to
        /// shared edges, and the edges still in use become row and column lines. Returns null for
        /// empty text, or when fewer than two lines remain in either direction.
        /// </summary>
        CTable ConvertCTBlockToTable(CTextBlock txt, float th_y, float th_x)
        {
            if (txt.ItemsCount == 0)
                return null;

            // The blocks in table1.list supply the candidate edges.
            CBlock table1 = MakeRecursivePartition(txt, 4, th_y, th_x);
            // Unordered text becomes a single 1x1 cell holding all of it, sized to the text's
            // bounds.
            if (txt.order == EOrder.None)
            {
                CTable _t = new CTable(1, 1);
                CTableRow _r = _t.GetRow(0);

                _r.height = txt.Height;
                _r[0].width = txt.Width;
                CMergedRegion _rg = new CMergedRegion();
                _r[0].region = _rg;
                _t.MergedRegions.AddItem(_rg);
                _rg.brdleft = new CCellBorder();
                _rg.brdtop = new CCellBorder();
                _rg.brdright = new CCellBorder();
                _rg.brdbottom = new CCellBorder();
                _rg.text = txt;
                _rg.Bounds = _rg.text.Bounds;
                _rg.sr = _rg.sc = 0;
                _rg.mr = _rg.mc = 1;
                FillCellText(_rg);

                return _t;
            }

            // One edge object per side of each partitioned block, so equal coordinates from
            // different blocks stay separate objects.
            List<TmpEdge> le = new List<TmpEdge>();
            List<TmpEdge> re = new List<TmpEdge>();
            List<TmpEdge> te = new List<TmpEdge>();
            List<TmpEdge> be = new List<TmpEdge>();
            foreach (CTextBlock t in table1.list)
            {
                le.Add(new TmpEdge() { val = t.Left });
                re.Add(new TmpEdge() { val = t.Right });
                te.Add(new TmpEdge() { val = t.Top });
                be.Add(new TmpEdge() { val = t.Bottom });
            }
            le.Sort(ComparisonAsc);
            re.Sort(ComparisonAsc);
            te.Sort(ComparisonAsc);
            be.Sort(ComparisonAsc);

            List<TmpMergedRegion> tabl2 = new List<TmpMergedRegion>();
            ExtendTable1(tabl2, txt, le, te, txt.Left, txt.Top, true);
            // First refinement: a region moves its left or top to an edge that several leaves
            // claimed initially (rv > 1) and that lies between its current edge and its text,
            // pulling shared lines together.
            foreach (TmpMergedRegion t in tabl2)
            {
                for (int i = le.Count - 1; i >= 0; i--)
                {
                    TmpEdge e = le[i];
                    if (e.val <= t.txt.Left && e.val >= t.gl.val && e.rv > 1)
                    {
                        t.gl.lv--;
                        t.gl = e;
                        e.lv++;
                        break;
                    }
                }
                foreach (TmpEdge e in te)
                {
                    if (e.val >= t.txt.Top && e.val <= t.ct.val && e.rv > 1)
                    {
                        t.ct.lv--;
                        t.ct = e;
                        e.lv++;
                        break;
                    }
                }
            }

            // Second refinement: an edge used by at most one region is abandoned (lv set to 0) in
            // favour of another edge still in use within the region's first-picked range, so stray
            // lines drop out of the grid.
            foreach (TmpMergedRegion t in tabl2)
            {
                if (t.gl.lv <= 1)
                {
                    for (int i = le.Count - 1; i >= 0; i--)
                    {
                        TmpEdge e = le[i];
                        if (e.val <= t.txt.Left && e.val >= t.Left && e.lv >= 1 && t.gl != e)
                        {
                            t.gl.lv = 0;
                            t.gl = e;
                            e.lv++;
                            break;
                        }
                    }
                }
                if (t.ct.lv <= 1)
                {
                    foreach (TmpEdge e in te)
                    {
                        if (e.val >= t.txt.Top && e.val <= t.Top && e.lv >= 1 && t.ct != e)
                        {
                            t.ct.lv = 0;
                            t.ct = e;
                            e.lv++;
                            break;
                        }
                    }
                }
            }

            // Moves each leaf's Left and Top onto its final edges. Bounds are then recomputed so
            // the right/bottom pass sees the enlarged blocks.
            foreach (TmpMergedRegion t in tabl2)
            {
                t.txt.Left = t.gl.val;
                t.txt.Top = t.ct.val;
            }

            txt.ComputeBoundsRecursive(true);

            List<TmpMergedRegion> tabl3 = new List<TmpMergedRegion>();
            ExtendTable2(tabl3, txt, re, be, txt.Right, txt.Bottom, true);
            foreach (TmpMergedRegion t in tabl3)
            {
                foreach (TmpEdge e in re)
                {
                    if (e.val >= t.txt.Right && e.val <= t.gr.val && e.rv > 1)
                    {
                        t.gr.lv--;
                        t.gr = e;
                        e.lv++;
                        break;
                    }
                }
                for (int i = be.Count - 1; i >= 0; i--)
                {
                    TmpEdge e = be[i];
                    if (e.val <= t.txt.Bottom && e.val >= t.cb.val && e.rv > 1)
                    {
                        t.cb.lv--;
                        t.cb = e;
                        e.lv++;
                        break;
                    }
                }
            }

            foreach (TmpMergedRegion t in tabl3)
            {
                if (t.gr.lv <= 1)
                {
                    foreach (TmpEdge e in re)
                    {
                        if (e.val >= t.txt.Right && e.val <= t.Right && e.lv >= 1 && t.gr != e)
                        {
                            t.gr.lv = 0;
                            t.gr = e;
                            e.lv++;
                            break;
                        }
                    }
                }
                if (t.cb.lv <= 1)
                {
                    for (int i = be.Count - 1; i >= 0; i--)
                    {
                        TmpEdge e = be[i];
                        if (e.val <= t.txt.Bottom && e.val >= t.Bottom && e.lv >= 1 && t.cb != e)
                        {
                            t.cb.lv = 0;
                            t.cb = e;
                            e.lv++;
                            break;
                        }
                    }
                }
            }

            foreach (TmpMergedRegion t in tabl3)
            {
                t.txt.Right = t.gr.val;
                t.txt.Bottom = t.cb.val;
            }

            txt.ComputeBoundsRecursive(true);

            // Column lines come from the used left and right edges, row lines from the used top
            // and bottom edges.
            List<TmpEdge> lle = new List<TmpEdge>();
            List<TmpEdge> lte = new List<TmpEdge>();
            foreach (TmpEdge e in le)
                if (e.lv > 0)
                    lle.Add(e);
            foreach (TmpEdge e in re)
                if (e.lv > 0)
                    lle.Add(e);
            foreach (TmpEdge e in te)
                if (e.lv > 0)
                    lte.Add(e);
            foreach (TmpEdge e in be)
                if (e.lv > 0)
                    lte.Add(e);


            lle.Sort(ComparisonAsc);
            // Rows are sorted by descending coordinate, so lte[0] is the top line and each row
            // height t1 - t2 is not negative.
            lte.Sort(ComparisonDesc);

            // n lines give n - 1 rows or columns; a single line in either direction gives no
            // table.
            int nr = lte.Count - 1;
            int nc = lle.Count - 1;
            if (nr == 0 || nc == 0)
                return null;

            CTable table = new CTable(nr, nc);
            for (int i = 0; i < nr; i++)
            {
                CTableRow r = table.GetRow(i);
                TmpEdge t1 = lte[i];
                TmpEdge t2 = lte[i + 1];
                r.height = t1.val - t2.val;
                for (int j = 0; j < nc; j++)
                {
                    TmpEdge w1 = lle[j];
                    TmpEdge w2 = lle[j + 1];
                    r[j].width = w2.val - w1.val;
                }
            }

            table.Top = lte[0].val;
            table.Bottom = lte[lte.Count - 1].val;
            table.Left = lle[0].val;
            table.Right = lle[lle.Count - 1].val;

            table.MergedRegions.Bounds = table.Bounds;
            // tabl2[i] and tabl3[i] describe the same leaf, since both passes list leaves in the
            // same order.
            for (int i = 0; i < tabl2.Count; i++)
            {
                TmpMergedRegion tabl2item = tabl2[i];
                TmpMergedRegion tabl3item = tabl3[i];
                CMergedRegion mr = new CMergedRegion();
                table.MergedRegions.AddItem(mr);
                mr.brdleft = new CCellBorder();
                mr.brdtop = new CCellBorder();
                mr.brdright = new CCellBorder();
                mr.brdbottom = new CCellBorder();
                mr.text = tabl2item.txt;
                mr.Bounds = mr.text.Bounds;

                FillCellText(mr);

                // IndexOf finds the edge object itself, so the span runs between that leaf's own
                // top/bottom and left/right lines. With two side-by-side blocks spanning 0–40 and
                // 50–100, all tops 20 and all bottoms 0, lle is [0,40,50,100] and lte is [20,0].
                // The blocks then take columns 0 and 2 of a 1x3 table.
                mr.sr = lte.IndexOf(tabl2item.ct);
                mr.mr = lte.IndexOf(tabl3item.cb) - mr.sr;
                mr.sc = lle.IndexOf(tabl2item.gl);
                mr.mc = lle.IndexOf(tabl3item.gr) - mr.sc;
                for (int j = mr.sr; j < mr.sr + mr.mr; j++)
                {
                    for (int k = mr.sc; k < mr.sc + mr.mc; k++)
                    {
                        table[j, k].region = mr;
                    }
                }
            }

            // Cells no leaf covers get filler regions, one per run of consecutive empty cells in a
            // row. In the example above, column 1 gets a region from 40 to 50.
            for (int i = 0; i < table.RowCount; i++)
            {
                for (int j = 0; j < table.ColCount; j++)
                {
                    if (table[i, j].region == null)
                    {
                        CMergedRegion mr = new CMergedRegion();
                        table.MergedRegions.AddItem(mr);
                        table[i, j].region = mr;
                        mr.brdleft = new CCellBorder();
                        mr.brdtop = new CCellBorder();
                        mr.brdright = new CCellBorder();
                        mr.brdbottom = new CCellBorder();
                        mr.Top = lte[i].val;
                        mr.Bottom = lte[i + 1].val;
                        // The filler starts where the region to its left ends, and stops at the
                        // next covered cell's Left or at the table's right edge.
                        mr.Left = j > 0 ? table[i, j - 1].region.Right : table.Left;
                        mr.Right = table.Right;

                        mr.sr = i;
                        mr.sc = j;
                        while (++j < table.ColCount)
                        {
                            if (table[i, j].region != null)
                            {
                                mr.Right = table[i, j].region.Left;
                                break;
                            }
                            table[i, j].region = mr;
                            mr.mc++;
                        }
                    }
                }
            }

            return table;
        }


        /// <summary>
        /// Writes one table element with row elements and cell elements. Each region is written
        /// once per row it covers. A region's text goes only into the row where it starts; rows it
        /// continues into get an empty cell.
        /// </summary>
        void FillXmlTable(XmlNode node, CTable t)
        {
            XmlNode tableNode = NewXmlElementNode(node, options.NodeLevel3);
            if (options.UseRowColSpan)
            {
                tableNode.Attributes.Append(NewXmlAttribute(PdfFocus.CXml.XmlRowsCount, t.RowCount.ToString()));
                tableNode.Attributes.Append(NewXmlAttribute(PdfFocus.CXml.XmlColumnsCount, t.ColCount.ToString()));
            }

            for (int i = 0; i < t.RowCount; i++)
            {
                CTableRow row = t.GetRow(i);

                XmlNode rowNode = NewXmlElementNode(tableNode, options.NodeLevel4);

                for (int j = 0; j < row.ColCount;)
                {
                    CMergedRegion mr = row[j].region;
                    // The region starts in this row, so it carries the row span and the text.
                    if (mr.sr == i)
                    {
                        XmlNode colNode = NewXmlElementNode(rowNode, options.NodeLevel5);
                        if (mr.mr > 1 && options.UseRowColSpan)
                        {
                            colNode.Attributes.Append(NewXmlAttribute(PdfFocus.CXml.XmlRowSpan, mr.mr.ToString()));
                        }
                        if (mr.mc > 1)
                        {

                            if (options.UseRowColSpan)
                            {
                                colNode.Attributes.Append(NewXmlAttribute(PdfFocus.CXml.XmlColSpan, mr.mc.ToString()));
                            }
                            else
                            {
                                // Without span attributes, mc - 1 empty cells follow, so the row
                                // still has one cell element per grid column.
                                for (int k = mr.mc; --k > 0;)
                                {
                                    XmlNode colNode2 = NewXmlElementNode(rowNode, options.NodeLevel5);
                                }
                            }
                        }
                        if (mr.text != null)
                        {
                            FillXmlText(colNode, mr.text);
                        }
                    }
                    else
                    {
                        // The region continues from a row above; only an empty placeholder cell
                        // and its column padding are written.
                        XmlNode colNode = NewXmlElementNode(rowNode, options.NodeLevel5);

                        if (mr.mc > 1)
                        {
                            if (options.UseRowColSpan)
                            {
                                colNode.Attributes.Append(NewXmlAttribute(PdfFocus.CXml.XmlColSpan, mr.mc.ToString()));
                            }
                            else
                            {
                                for (int k = mr.mc; --k > 0;)
                                {
                                    XmlNode colNode2 = NewXmlElementNode(rowNode, options.NodeLevel5);
                                }
                            }
                        }
                    }

                    // Skips the columns the region covers: a region at column 0 with mc=2 moves j
                    // to 2.
                    j += mr.mc;
                }
            }
        }

        /// <summary>
        /// Writes tables depth-first. Nested tables become sibling table elements after their
        /// parent, under the same page element.
        /// </summary>
        void FillXmlTables(XmlNode node, CBlock table)
        {
            foreach (CTable t in table.list)
            {
                FillXmlTable(node, t);

                if (t.NestedTables.ItemsCount > 0)
                {
                    FillXmlTables(node, t.NestedTables);
                }
            }
        }

        /// <summary>
        /// Analyses the current page and appends a page element with its tables. Returns false,
        /// writing nothing, when no table results.
        /// </summary>
        public bool ParsePage(int Page)
        {
            PageBackgroundDetection();
            ZOrderOptimization();
            ComplexFiguresDetection(polygons);
            UnderlinesDetection(polygons, false);
            CBlock dt_table = TablesDetection(polygons);
            CBlock table = new CBlock();

            dt_table.SortByVertically(false);

            CTable t2 = null;
            // The page's free text is turned into a table with 1 and 4 as the vertical and
            // horizontal partition thresholds.
            if (options.ConvertNonTabularDataToSpreadsheet)
            {
                t2 = ConvertCTBlockToTable(text0, 1F, 4F);
            }

            // When the text table exists, the detected tables nest inside it and its bounds are
            // recomputed; otherwise they are written directly.
            if (t2 != null)
            {
                t2.NestedTables.AddItems(dt_table);
                t2.ComputeBounds();
                table.AddItem(t2);
            }
            else
            {
                table.AddItems(dt_table);
            }

            if (table.ItemsCount == 0)
                return false;

            XmlNode xmlpage = NewXmlElementNode(node, options.NodeLevel2);
            FillXmlTables(xmlpage, table);
            return true;
        }

        /// <summary>
        /// Appends a page element holding each string except the last as a cell-level element.
        /// </summary>
        public void AddTrialPage(string[] strings)
        {
            XmlNode xmlpage = NewXmlElementNode(node, options.NodeLevel2);
            for (int i = 0; i < strings.Length - 1; i++)
            {
                XmlNode xmlpara = NewXmlElementNode(xmlpage, options.NodeLevel5);
                xmlpara.InnerText += strings[i];
            }
            node.AppendChild(xmlpage);
        }

        /// <summary>
        /// Returns the live document holding every page added so far.
        /// </summary>
        public XmlDocument GetDocument()
        {
            return doc;
        }
    }
}
