using System.Collections.Generic;
using System.IO;
using System.Text;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using Xunit;

namespace Enterprise.Tests.Document
{
    using PageMargins = PrivovanSoft.Document.PageMargins;
    using PageSetup = PrivovanSoft.Document.PageSetup;

    /// <summary>
    /// The HTML load step of 008's HTML to PDF path: DocumentCore.Load with HtmlLoadOptions turns the
    /// HTML into RTF (HtmlToRtf over AngleSharp) and loads that with the RTF reader.
    /// </summary>
    public class HtmlLoadTests
    {
        private static DocumentCore Load(byte[] html, HtmlLoadOptions options)
        {
            return DocumentCore.Load(new MemoryStream(html), options);
        }

        [Fact]
        public void HtmlLoadsHeadingBoldRunTableAndLandscapePage()
        {
            var options = new HtmlLoadOptions();
            options.PageSetup.Orientation = Orientation.Landscape;
            options.PageSetup.PageMargins = new PageMargins { Top = 30, Bottom = 10, Left = 20, Right = 20 };
            string html = "<html><body><h1>Quarterly report</h1><p>Revenue <b>grew</b> everywhere.</p>" +
                "<table><tr><td>A1</td><td>B1</td></tr><tr><td>A2</td><td>B2</td></tr></table></body></html>";

            DocumentCore document = Load(Encoding.UTF8.GetBytes(html), options);

            PageSetup page = document.Sections[0].PageSetup;
            Assert.True(page.PageWidth > page.PageHeight);
            Assert.Equal(new[] { 30.0, 10.0, 20.0, 20.0 },
                new[] { page.PageMargins.Top, page.PageMargins.Bottom, page.PageMargins.Left, page.PageMargins.Right });
            var blocks = new List<Block>(document.Sections[0].Blocks);
            Assert.Equal("Quarterly report", blocks[0].Content.ToString().Trim());
            var runs = new List<Run>();
            foreach (Inline inline in ((Paragraph)blocks[1]).Inlines)
                runs.Add((Run)inline);
            Assert.Equal("Revenue grew everywhere.", string.Concat(runs.ConvertAll(r => r.Text)));
            Assert.True(runs.Find(r => r.Text == "grew").CharacterFormat.Bold);
            Assert.False(runs[0].CharacterFormat.Bold);
            var table = (Table)blocks[2];
            var cells = new List<string>();
            foreach (TableRow row in table.Rows)
                foreach (TableCell cell in row.Cells)
                    cells.Add(cell.Content.ToString().Trim());
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new[] { "A1", "B1", "A2", "B2" }, cells);
        }

        [Fact]
        public void MetaCharsetDecidesTheEncodingWithoutAByteOrderMark()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            byte[] html = Encoding.GetEncoding(1251).GetBytes(
                "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=windows-1251\"></head><body><p>Отчёт</p></body></html>");

            DocumentCore document = Load(html, new HtmlLoadOptions());

            Assert.Equal("Отчёт", document.Sections[0].Blocks[0].Content.ToString().Trim());
        }

        [Fact]
        public void CustomLandscapeSizeIsKeptAsThePageLies()
        {
            var options = new HtmlLoadOptions();
            options.PageSetup.Orientation = Orientation.Landscape;
            options.PageSetup.PageWidth = 500;
            options.PageSetup.PageHeight = 300;

            PageSetup page = Load(Encoding.UTF8.GetBytes("<p>Wide</p>"), options).Sections[0].PageSetup;

            Assert.Equal(new[] { 500.0, 300.0 }, new[] { page.PageWidth, page.PageHeight });
        }
    }
}
