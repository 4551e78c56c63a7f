// Stand-in for PdfFocus's PDF object parser and page layout (the engine's parser and PdfToXML,
// which stand in no part): PdfPig 0.1.16 opens the PDF and gives each page's letters and words
// with their positions; this groups them into lines, cells (runs of words apart by a wide gap)
// and tables (lines whose cells stand in the same columns).
using System;
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Util;

internal sealed class PdfPageLayout
{
    /// <summary>One run of words on a line, apart from the next by more than CellGap font sizes.</summary>
    internal sealed class Cell
    {
        internal string Text;
        internal double Left;
        internal double Right;
    }

    /// <summary>Words standing on one baseline, in PDF points (y grows upwards).</summary>
    internal sealed class Line
    {
        internal List<Cell> Cells = new List<Cell>();
        internal double Baseline;
        internal double Top;
        internal double Bottom;
        internal double FontSize;

        internal double Left
        {
            get { return Cells[0].Left; }
        }

        internal string Text
        {
            get { return string.Join(" ", Cells.Select(c => c.Text)); }
        }
    }

    /// <summary>A table (lines of the same cell count in the same columns) or lines of text.</summary>
    internal sealed class Block
    {
        internal List<Line> Lines = new List<Line>();
        internal bool IsTable;
    }

    /// <summary>A gap wider than this many font sizes ends a cell.</summary>
    private const double CellGap = 1.5;

    internal double Width;
    internal double Height;
    internal List<Block> Blocks = new List<Block>();

    /// <summary>
    /// The number of pages, or 0 when the bytes are not a PDF that PdfPig can open.
    /// </summary>
    internal static int CountPages(byte[] pdf)
    {
        try
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                return document.NumberOfPages;
            }
        }
        catch (PdfDocumentFormatException)
        {
            return 0;
        }
    }

    /// <summary>
    /// Lays out every page. Letters drawn with an invisible rendering mode (3 and 7) are left out
    /// unless showInvisibleText is set; tables are found only when detectTables is set.
    /// </summary>
    internal static List<PdfPageLayout> Read(byte[] pdf, bool showInvisibleText, bool detectTables)
    {
        List<PdfPageLayout> pages = new List<PdfPageLayout>();
        using (PdfDocument document = PdfDocument.Open(pdf))
        {
            foreach (Page page in document.GetPages())
            {
                List<Letter> letters = page.Letters.Where(l => showInvisibleText
                    || (l.RenderingMode != TextRenderingMode.Neither && l.RenderingMode != TextRenderingMode.NeitherClip)).ToList();
                PdfPageLayout layout = new PdfPageLayout { Width = page.Width, Height = page.Height };
                layout.Build(DefaultWordExtractor.Instance.GetWords(letters), detectTables);
                pages.Add(layout);
            }
        }
        return pages;
    }

    private void Build(IEnumerable<Word> words, bool detectTables)
    {
        // Lines from top to bottom: a word joins the line above when their baselines are within a third
        // of its size.
        List<Line> lines = new List<Line>();
        List<List<Word>> lineWords = new List<List<Word>>();
        foreach (Word word in words.Where(w => !string.IsNullOrWhiteSpace(w.Text)).OrderByDescending(w => w.Letters[0].StartBaseLine.Y))
        {
            double baseline = word.Letters[0].StartBaseLine.Y;
            double size = word.Letters.Max(l => l.PointSize);
            int index = lines.Count - 1;
            if (index < 0 || lines[index].Baseline - baseline > Math.Max(1.0, size / 3.0))
            {
                lines.Add(new Line { Baseline = baseline, Top = word.BoundingBox.Top, Bottom = word.BoundingBox.Bottom, FontSize = size });
                lineWords.Add(new List<Word>());
                index = lines.Count - 1;
            }
            Line line = lines[index];
            line.Top = Math.Max(line.Top, word.BoundingBox.Top);
            line.Bottom = Math.Min(line.Bottom, word.BoundingBox.Bottom);
            line.FontSize = Math.Max(line.FontSize, size);
            lineWords[index].Add(word);
        }
        for (int i = 0; i < lines.Count; i++)
        {
            Cell cell = null;
            foreach (Word word in lineWords[i].OrderBy(w => w.BoundingBox.Left))
            {
                if (cell == null || word.BoundingBox.Left - cell.Right > CellGap * lines[i].FontSize)
                {
                    cell = new Cell { Text = word.Text, Left = word.BoundingBox.Left, Right = word.BoundingBox.Right };
                    lines[i].Cells.Add(cell);
                }
                else
                {
                    cell.Text += " " + word.Text;
                    cell.Right = Math.Max(cell.Right, word.BoundingBox.Right);
                }
            }
        }

        // Two or more lines in a row with the same number (two or more) of cells, each cell
        // overlapping the one above it, make a table; every other line is text.
        int start = 0;
        while (start < lines.Count)
        {
            int end = start + 1;
            if (detectTables && lines[start].Cells.Count > 1)
            {
                while (end < lines.Count && SameColumns(lines[end - 1], lines[end]))
                {
                    end++;
                }
            }
            Block block = new Block { IsTable = end - start > 1 };
            block.Lines.AddRange(lines.GetRange(start, end - start));
            if (!block.IsTable && Blocks.Count > 0 && !Blocks[Blocks.Count - 1].IsTable)
            {
                Blocks[Blocks.Count - 1].Lines.AddRange(block.Lines);
            }
            else
            {
                Blocks.Add(block);
            }
            start = end;
        }
    }

    private static bool SameColumns(Line above, Line below)
    {
        if (above.Cells.Count != below.Cells.Count)
        {
            return false;
        }
        for (int i = 0; i < above.Cells.Count; i++)
        {
            if (below.Cells[i].Left > above.Cells[i].Right || below.Cells[i].Right < above.Cells[i].Left)
            {
                return false;
            }
        }
        return true;
    }
}
