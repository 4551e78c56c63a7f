// Stand-in for PdfFocus's DOCX writer (which stands in no part): it writes the laid-out pages
// through NPOI 2.7.2's XWPF, lines of text as paragraphs and tables as Word tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;

internal static class WordPageWriter
{
    /// <summary>Twips in one point.</summary>
    private const int TwipsPerPoint = 20;

    /// <summary>
    /// exact: every line is a paragraph of its own, indented and spaced as on the page; otherwise
    /// lines less than a line height apart flow into one paragraph. pageBreaks: every PDF page
    /// after the first starts a new Word page; otherwise the pages run on.
    /// </summary>
    internal static void Write(List<PdfPageLayout> pages, string path, bool exact, bool pageBreaks)
    {
        XWPFDocument document = new XWPFDocument();
        if (pages.Count > 0)
        {
            CT_SectPr section = document.Document.body.sectPr ?? document.Document.body.AddNewSectPr();
            section.pgSz = new CT_PageSz
            {
                w = (ulong)(pages[0].Width * TwipsPerPoint),
                h = (ulong)(pages[0].Height * TwipsPerPoint)
            };
        }
        for (int p = 0; p < pages.Count; p++)
        {
            if (p > 0 && pageBreaks)
            {
                document.CreateParagraph().CreateRun().AddBreak(BreakType.PAGE);
            }
            double pageLeft = pages[p].Blocks.SelectMany(b => b.Lines).Select(l => l.Left).DefaultIfEmpty(0).Min();
            PdfPageLayout.Line previous = null;
            foreach (PdfPageLayout.Block block in pages[p].Blocks)
            {
                if (block.IsTable)
                {
                    WriteTable(document, block);
                }
                else if (exact)
                {
                    // Each line as high as the distance between its baseline and the one above.
                    foreach (PdfPageLayout.Line line in block.Lines)
                    {
                        XWPFParagraph paragraph = AddParagraph(document, line.Text, line.FontSize);
                        paragraph.IndentationLeft = (int)((line.Left - pageLeft) * TwipsPerPoint);
                        paragraph.SpacingAfter = 0;
                        double height = previous == null ? line.FontSize * 1.2 : previous.Baseline - line.Baseline;
                        paragraph.SetSpacingBetween(Math.Max(height, line.FontSize), LineSpacingRule.EXACT);
                        previous = line;
                    }
                }
                else
                {
                    WriteFlowing(document, block.Lines);
                }
                previous = block.Lines[block.Lines.Count - 1];
            }
        }
        using (FileStream stream = File.Create(path))
        {
            document.Write(stream);
        }
    }

    private static void WriteFlowing(XWPFDocument document, List<PdfPageLayout.Line> lines)
    {
        List<string> text = new List<string>();
        for (int i = 0; i < lines.Count; i++)
        {
            text.Add(lines[i].Text);
            bool last = i == lines.Count - 1 || lines[i].Bottom - lines[i + 1].Top >= lines[i].FontSize;
            if (last)
            {
                AddParagraph(document, string.Join(" ", text), lines[i].FontSize);
                text.Clear();
            }
        }
    }

    private static void WriteTable(XWPFDocument document, PdfPageLayout.Block block)
    {
        int columns = block.Lines.Max(l => l.Cells.Count);
        XWPFTable table = document.CreateTable(block.Lines.Count, columns);
        // Each column as wide as from its left edge to the next column's (the last to the right edge).
        double right = block.Lines.Max(l => l.Cells[l.Cells.Count - 1].Right);
        for (int c = 0; c < columns; c++)
        {
            double left = block.Lines.Min(l => l.Cells[c].Left);
            double next = c + 1 < columns ? block.Lines.Min(l => l.Cells[c + 1].Left) : right;
            table.SetColumnWidth(c, (ulong)((next - left) * TwipsPerPoint));
        }
        for (int r = 0; r < block.Lines.Count; r++)
        {
            for (int c = 0; c < block.Lines[r].Cells.Count; c++)
            {
                table.GetRow(r).GetCell(c).SetText(block.Lines[r].Cells[c].Text);
            }
        }
    }

    private static XWPFParagraph AddParagraph(XWPFDocument document, string text, double fontSize)
    {
        XWPFParagraph paragraph = document.CreateParagraph();
        XWPFRun run = paragraph.CreateRun();
        run.SetText(text);
        run.FontSize = Math.Round(fontSize);
        return paragraph;
    }
}
