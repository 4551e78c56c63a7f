using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using NPOI.XWPF.UserModel;
using PelneRo;
using SyteVia;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Exceptions;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// 008's HTML to PDF and 012's Document conversions, through the library's DocumentCore, on a
    /// .docx and HTML made here. The save format is picked by hidden extension strings, so a ".pdf"
    /// target gets the DOCX writer unless PdfSaveOptions are given.
    /// </summary>
    public class DocumentConversionTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "document-tests-" + Guid.NewGuid().ToString("N"));

        public DocumentConversionTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string MakeDocx(string name)
        {
            string path = Path.Combine(folder, name);
            using (var document = new XWPFDocument())
            {
                document.CreateParagraph().CreateRun().SetText("Quarterly report");
                XWPFRun run = document.CreateParagraph().CreateRun();
                run.SetText("Revenue grew in every region.");
                run.IsBold = true;
                using (var stream = File.Create(path))
                    document.Write(stream);
            }
            return path;
        }

        private string Target()
        {
            return Path.Combine(folder, "out") + Path.DirectorySeparatorChar;
        }

        private const string ReportHtml = "<html><body><h1>Quarterly report</h1><p>Revenue <b>grew</b> everywhere.</p>"
            + "<table><tr><td>North</td><td>South</td></tr><tr><td>East</td><td>West</td></tr></table></body></html>";

        private static void AssertLandscapeReport(string pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                var text = new StringBuilder();
                foreach (Page page in document.GetPages())
                {
                    Assert.True(page.Width > page.Height);
                    text.Append(string.Join(" ", page.GetWords().Select(w => w.Text))).Append(' ');
                }
                foreach (string expected in new[] { "Quarterly report", "Revenue grew everywhere.", "North", "South", "East", "West" })
                    Assert.Contains(expected, text.ToString());
            }
        }

        [Fact]
        public void HtmlStringToPdfWritesLandscapePagesWithTheHeadingParagraphAndCells()
        {
            string pdf = Path.Combine(folder, "report.pdf");

            Assert.True(new VELLABEXHtmlToPdf().ConvertHtmlStringToPDFFile(ReportHtml, pdf));

            AssertLandscapeReport(pdf);
        }

        [Fact]
        public void HtmlFileToPdfWritesLandscapePagesWithTheHeadingParagraphAndCells()
        {
            string html = Path.Combine(folder, "report.html");
            File.WriteAllText(html, ReportHtml);
            string pdf = Path.Combine(folder, "report.pdf");

            Assert.True(new VELLABEXHtmlToPdf().ConvertHtmlFileToPDFFile(html, pdf));

            AssertLandscapeReport(pdf);
        }

        [Fact]
        public void WordToPdfWritesTheDocxFormatUnderThePdfName()
        {
            string source = MakeDocx("report.docx");
            Directory.CreateDirectory(Target());

            object result = Helper.WordToPdf(source, Target(), new Dictionary<string, object>());

            Assert.Equal(0, result);
            string written = Path.Combine(Target(), "report.pdf");
            // A DOCX package, not "%PDF": .pdf is not recognised without the hidden strings.
            using (var stream = File.OpenRead(written))
            {
                var document = new XWPFDocument(stream);
                Assert.Equal("Quarterly report", document.Paragraphs[0].Text);
            }
            // No licence key is valid, so the save adds the trial notice.
            using (var package = ZipFile.OpenRead(written))
            using (var reader = new StreamReader(package.GetEntry("word/document.xml").Open()))
                Assert.Contains("Demo version", reader.ReadToEnd());
        }

        [Fact]
        public void VmlTextBoxWithAVerticalFlowAndNoAlternateFlowLoadsTopToBottom()
        {
            // The load step of 012's WordToPdf: a text box as Word writes it in VML.
            string path = MakeDocx("textbox.docx");
            using (var package = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                package.GetEntry("word/document.xml").Delete();
                using (var writer = new StreamWriter(package.CreateEntry("word/document.xml").Open()))
                    writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" xmlns:v=\"urn:schemas-microsoft-com:vml\">"
                        + "<w:body><w:p><w:r><w:pict><v:shape style=\"width:100pt;height:200pt\"><v:textbox style=\"layout-flow:vertical\">"
                        + "<w:txbxContent><w:p><w:r><w:t>Down</w:t></w:r></w:p></w:txbxContent></v:textbox></v:shape></w:pict></w:r></w:p></w:body></w:document>");
            }

            var document = PrivovanSoft.Document.DocumentCore.Load(path);

            var shape = (PrivovanSoft.Document.Drawing.Shape)document.GetChildElements(true, PrivovanSoft.Document.ElementType.Shape).Single();
            Assert.Equal(PrivovanSoft.Document.TextDirection.TopToBottom, shape.Text.TextDirection);
        }

        [Fact]
        public void WordToPdfPicksAFreeNameWhenTheTargetExists()
        {
            string source = MakeDocx("report.docx");
            Directory.CreateDirectory(Target());
            File.WriteAllText(Path.Combine(Target(), "report.pdf"), "older");

            Assert.Equal(0, Helper.WordToPdf(source, Target(), new Dictionary<string, object>()));

            Assert.Equal("older", File.ReadAllText(Path.Combine(Target(), "report.pdf")));
            Assert.True(File.Exists(Path.Combine(Target(), "report (1).pdf")));
        }

        [Fact]
        public void CompressPdfWritesAPdfWithDeflatedPageContent()
        {
            string source = MakeDocx("report.docx");
            Directory.CreateDirectory(Target());

            object result = Helper.CompressPdf(source, Target(), new Dictionary<string, object>());

            Assert.Equal(0, result);
            byte[] pdf = File.ReadAllBytes(Path.Combine(Target(), "report.pdf"));
            Assert.Contains("/Filter /FlateDecode", Encoding.Latin1.GetString(pdf));
            using (var document = PdfDocument.Open(pdf))
                Assert.Contains("Quarterly report", document.GetPage(1).Text);
        }

        [Fact]
        public void CompressPdfOfAPdfSourceFailsInTheLoad()
        {
            string source = Path.Combine(folder, "report.pdf");
            var stream = new MemoryStream();
            PrivovanSoft.Document.DocumentCore.Load(MakeDocx("report.docx")).Save(stream, new PrivovanSoft.Document.PdfSaveOptions());
            File.WriteAllBytes(source, stream.ToArray());
            Directory.CreateDirectory(Target());

            // The reader is picked by hidden extension strings, so the PDF goes to the DOCX reader.
            Assert.Equal(1337, Helper.CompressPdf(source, Target(), new Dictionary<string, object>()));
        }

        [Fact]
        public void PdfToPdfaOfALevelTheWriterDoesNotMakeGivesAPlainPdf()
        {
            string source = MakeDocx("report.docx");
            Directory.CreateDirectory(Target());

            object result = Helper.PDFtoPDFA(source, Target(), new Dictionary<string, object> { ["pdfa_validation"] = "pdfa2b" });

            Assert.Equal(0, result);
            // The writer makes PDF/A-3a only; PDF/A-2b is written as plain PDF 1.7.
            string pdf = File.ReadAllText(Path.Combine(Target(), "report.pdf"), Encoding.Latin1);
            Assert.StartsWith("%PDF-1.7", pdf);
            Assert.DoesNotContain("/OutputIntents", pdf);
        }

        [Fact]
        public void PdfToPdfaNeedsTheValidationModeBeforeItStarts()
        {
            string source = MakeDocx("report.docx");

            Assert.Throws<KeyNotFoundException>(() => Helper.PDFtoPDFA(source, Target(), new Dictionary<string, object>()));
        }

        [Fact]
        public void ProtectPdfWritesAPdfThatOpensOnlyWithTheUserPassword()
        {
            string source = MakeDocx("report.docx");
            Directory.CreateDirectory(Target());

            object result = Helper.ProtectPDF(source, Target(),
                new Dictionary<string, object> { ["user_password"] = "open", ["owner_password"] = "" });

            Assert.Equal(0, result);
            byte[] pdf = File.ReadAllBytes(Path.Combine(Target(), "report.pdf"));
            Assert.Throws<PdfDocumentEncryptedException>(() => PdfDocument.Open(pdf));
            using (var document = PdfDocument.Open(pdf, new ParsingOptions { Password = "open" }))
                Assert.Contains("Quarterly report", document.GetPage(1).Text);
        }

        [Fact]
        public void RtfReaderLoadsParagraphsRunsAndTableCells()
        {
            // The RTF reader is the load step of 008's HTML path (HTML is turned into RTF first).
            string rtf = @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}\pard\b Hello\b0  world\par" +
                @"\trowd\cellx2000\cellx4000 A1\cell B1\cell\row\trowd\cellx2000\cellx4000 A2\cell B2\cell\row\pard End\par}";

            var document = LoadRtf(rtf);

            var blocks = new List<PrivovanSoft.Document.Block>(document.Sections[0].Blocks);
            var first = (PrivovanSoft.Document.Paragraph)blocks[0];
            var runs = new List<PrivovanSoft.Document.Run>();
            foreach (var inline in first.Inlines)
                if (inline is PrivovanSoft.Document.Run run)
                    runs.Add(run);
            Assert.Equal("Hello", runs[0].Text);
            Assert.True(runs[0].CharacterFormat.Bold);
            Assert.False(runs[1].CharacterFormat.Bold);
            var table = (PrivovanSoft.Document.Tables.Table)blocks[1];
            var cells = new List<string>();
            foreach (PrivovanSoft.Document.Tables.TableRow row in table.Rows)
                foreach (PrivovanSoft.Document.Tables.TableCell cell in row.Cells)
                    cells.Add(cell.Content.ToString().Trim());
            Assert.Equal(new[] { "A1", "B1", "A2", "B2" }, cells);
        }

        [Fact]
        public void CloneKeepsOneCopyOfACommentItsMarkersPointAt()
        {
            var document = new PrivovanSoft.Document.DocumentCore();
            var comment = new PrivovanSoft.Document.Comment(document) { Author = "ana" };
            document.Comments.Add(comment);
            var section = new PrivovanSoft.Document.Section(document);
            document.Sections.Add(section);
            section.Blocks.Add(new PrivovanSoft.Document.Paragraph(document, new PrivovanSoft.Document.CommentStart(document, comment),
                new PrivovanSoft.Document.Run(document, "text"), new PrivovanSoft.Document.CommentEnd(document, comment)));

            var copy = document.Clone(true);

            Assert.Single(copy.Comments);
        }

        [Fact]
        public void RowMovedIntoAnEmptyBlockCollectionLeavesTheSourceColumnsAndCopiesThemOnce()
        {
            var document = new PrivovanSoft.Document.DocumentCore();
            var section = new PrivovanSoft.Document.Section(document);
            document.Sections.Add(section);
            var table = new PrivovanSoft.Document.Tables.Table(document, 2, 2);
            table.Columns.Add(new PrivovanSoft.Document.Tables.TableColumn(50));
            table.Columns.Add(new PrivovanSoft.Document.Tables.TableColumn(70));
            section.Blocks.Add(table);
            var blocks = new PrivovanSoft.Document.BlockCollection(section);

            blocks.InsertElement(table.Rows[1], null);

            var copy = (PrivovanSoft.Document.Tables.Table)blocks[0];
            Assert.Equal(new[] { 50.0, 70.0 }, copy.Columns.Select(c => c.PreferredWidth));
            Assert.DoesNotContain(copy.Columns, c => table.Columns.Contains(c));
        }

        private static PrivovanSoft.Document.DocumentCore LoadRtf(string rtf)
        {
            return PrivovanSoft.Document.DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), new PrivovanSoft.Document.RtfLoadOptions());
        }

        private static List<PrivovanSoft.Document.Run> LoadRtfRuns(string rtf)
        {
            return LoadRtf(rtf).GetChildElements(true, PrivovanSoft.Document.ElementType.Run).Cast<PrivovanSoft.Document.Run>().ToList();
        }

        [Fact]
        public void RtfQuoteKeywordsLoadAsTypographicQuotes()
        {
            var runs = LoadRtfRuns(@"{\rtf1\ansi \ldblquote Hi\rdblquote  \lquote x\rquote}");

            Assert.Contains("\u201CHi\u201D \u2018x\u2019", string.Concat(runs.Select(r => r.Text)));
        }

        [Fact]
        public void RtfUprGroupLoadsTheUnicodePartAndNotTheAnsiPart()
        {
            string text = string.Concat(LoadRtfRuns(@"{\rtf1\ansi Before {\upr{Caf? ansi}{\*\ud{Caf\u233? unicode}}} after\par}").Select(r => r.Text));

            Assert.Contains("Caf\u00E9 unicode", text);
            Assert.DoesNotContain("ansi", text);
        }

        [Fact]
        public void RtfColourTableEntryWithoutRedDoesNotKeepThePreviousRed()
        {
            var runs = LoadRtfRuns(@"{\rtf1\ansi{\colortbl;\red255\green0\blue0;\blue255;}\cf2 Blue}");

            var run = runs.Single(r => r.Text == "Blue");
            Assert.Equal(new PrivovanSoft.Document.Color(0, 0, 255), run.CharacterFormat.FontColor);
        }

        [Fact]
        public void RtfTableLookWordsSetTheTableStyleOptions()
        {
            var document = LoadRtf(@"{\rtf1\ansi\trowd\tbllkhdrrows\tbllknocolband\cellx3000 A\cell\row\pard\par}");

            var table = (PrivovanSoft.Document.Tables.Table)document.Sections[0].Blocks[0];
            Assert.Equal(PrivovanSoft.Document.Tables.TableStyleOptions.FirstRow | PrivovanSoft.Document.Tables.TableStyleOptions.BandedRows, table.TableFormat.StyleOptions);
        }

        [Fact]
        public void FlowingHtmlWritesTableShadingAndWidthsAsCss()
        {
            string rtf = @"{\rtf1\ansi{\colortbl;\red255\green255\blue0;}\trowd\trftsWidth3\trwWidth6000\clcbpat1\cellx3000\cellx6000 North\cell South\cell\row\pard\par}";
            var document = LoadRtf(rtf);
            var stream = new MemoryStream();

            document.Save(stream, new PrivovanSoft.Document.HtmlFlowingSaveOptions());

            string html = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("background-color:#FFFF00;", html);
            Assert.Contains("<table style=\"border-collapse:collapse;width:300pt;", html);
        }

        [Fact]
        public void FlowingHtmlCentresACentredTableAndEscapesQuotesAndMarkupInTheFontName()
        {
            var document = LoadRtf(@"{\rtf1\ansi{\fonttbl{\f0 A'B""C<D>;}}\trowd\trqc\cellx3000\f0 North\cell\row\pard\par}");
            var stream = new MemoryStream();

            document.Save(stream, new PrivovanSoft.Document.HtmlFlowingSaveOptions());

            string html = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("margin-left:auto;margin-right:auto;", html);
            Assert.Contains("'A\\27 B\\22 C\\3c D\\3e ';", html);
            Assert.DoesNotContain("C<D>", html);
        }

        [Fact]
        public void RtfSaveMarksEveryParagraphOfAStyledHeaderCellWithItsConditionalFormat()
        {
            var document = new PrivovanSoft.Document.DocumentCore();
            var section = new PrivovanSoft.Document.Section(document);
            document.Sections.Add(section);
            var style = new PrivovanSoft.Document.Tables.TableStyle("Header grid");
            style.ConditionalFormats.AddOrReplace(new PrivovanSoft.Document.Tables.TableStyleFormat(PrivovanSoft.Document.Tables.TableStyleFormatType.FirstRow));
            document.Styles.Add(style);
            var table = new PrivovanSoft.Document.Tables.Table(document, new PrivovanSoft.Document.Tables.TableRow(document,
                new PrivovanSoft.Document.Tables.TableCell(document, new PrivovanSoft.Document.Paragraph(document, "Name"), new PrivovanSoft.Document.Paragraph(document, "Surname"))));
            table.TableFormat.Style = style;
            table.TableFormat.StyleOptions = PrivovanSoft.Document.Tables.TableStyleOptions.FirstRow;
            section.Blocks.Add(table);
            var stream = new MemoryStream();

            document.Save(stream, PrivovanSoft.Document.SaveOptions.RtfDefault);

            string rtf = Encoding.ASCII.GetString(stream.ToArray());
            string body = rtf.Substring(rtf.IndexOf(@"\trowd", StringComparison.Ordinal));
            Assert.Equal(2, body.Split(@"\tscfirstrow").Length - 1);
        }
    }
}
