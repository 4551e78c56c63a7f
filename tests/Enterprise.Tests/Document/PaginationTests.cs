using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pagination;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// The paginator that the PDF writer lays pages out with, measuring text through the fonts
    /// that InstalledFonts reads from /usr/share/fonts (Arial, not installed here, through its
    /// substitutes).
    /// </summary>
    public class PaginationTests
    {
        [Fact]
        public void RtfDocumentLaysOutOnOneLandscapePageWithItsTextAndBoldMeasuredWider()
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\paperw15840\paperh12240\landscape" +
                @"\pard\b\fs36 Quarterly report\b0\fs24\par\pard Revenue grew in \b every\b0  region.\par" +
                @"\trowd\cellx3000\cellx6000 North\cell South\cell\row\trowd\cellx3000\cellx6000 East\cell West\cell\row\pard\par}";
            var document = DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), LoadOptions.RtfDefault);

            var paginator = new DocumentPaginator(document, new PaginatorOptions(), 10);

            Assert.Single(paginator.Pages);
            Page page = paginator.Pages[0].Page;
            Assert.True(page.Bounds.Width > page.Bounds.Height);
            // Table cells keep their text in their own CellText block.
            var lines = page.Descendants(false).Concat(page.Descendants(false).OfType<TableCellFrame>().SelectMany(c => c.Descendants(true)))
                .OfType<TextLine>().Select(l => new string(l.Descendants(false).OfType<CharFrame>().Select(c => c.Char).ToArray())).ToList();
            Assert.Equal(new[] { "Quarterly report", "Revenue grew in every region.", "North", "South", "East", "West" }, lines.Where(l => l != ""));
            var widths = page.Descendants(false).OfType<CharFrame>().Where(c => c.Char == 'e' && ((Run)c.ParentElement).CharacterFormat.Size == 12)
                .ToLookup(c => ((Run)c.ParentElement).CharacterFormat.Bold, c => c.Bounds.Width);
            Assert.True(widths[true].Min() > widths[false].Max());
        }

        [Fact]
        public void FootnoteIsLaidOutAtTheFootOfItsAnchorPage()
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\pard Body{\super\chftn}{\footnote\pard{\super\chftn} Note text.}\par}";
            var document = DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), LoadOptions.RtfDefault);

            Page page = Assert.Single(new DocumentPaginator(document, new PaginatorOptions(), 10).Pages).Page;

            NoteText note = Assert.Single(page.Footnotes.GetNotes(false));
            Assert.Contains("Note text.", new string(note.Descendants(false).OfType<CharFrame>().Select(c => c.Char).ToArray()));
        }

        [Fact]
        public void FontSubsetKeepsTheOutlinesOfTheUsedGlyphsOnly()
        {
            string path = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
            var full = PrivateFont.Load(path, false, false);
            var glyphs = new HashSet<int> { full.GetMetrics('A')[0], full.GetMetrics('B')[0] };

            byte[] subset = new TrueTypeFontSubSet(new iTextSharp.text.pdf.RandomAccessFileOrArray(File.ReadAllBytes(path)), glyphs, 0, true, true).Process();

            var font = PrivateFont.Load(new MemoryStream(subset));
            Assert.True(subset.Length < new FileInfo(path).Length / 10);
            Assert.Equal(full.GetMetrics('B'), font.GetMetrics('B'));
            Assert.Equal(full.GetCharBBox('A'), font.GetCharBBox('A'));
            Assert.Null(font.GetCharBBox('C'));
            Assert.NotNull(full.GetCharBBox('C'));
        }
    }
}
