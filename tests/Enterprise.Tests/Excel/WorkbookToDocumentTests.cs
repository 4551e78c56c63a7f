using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using PrivovanSoft.Excel;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using Xunit;

namespace Enterprise.Tests.Excel
{
    /// <summary>
    /// Saves a workbook to .pdf, .docx and .rtf as 001's Save As does: ExcelDocument lays the sheets
    /// out into pages through ExcelToDocument and writes them with DocumentCore.
    /// </summary>
    public class WorkbookToDocumentTests : IDisposable
    {
        private static readonly string[] FirstSheet = { "Item", "Qty", "Apples", "12", "Pears", "7.5", "Total", "19.5", "Merged note" };
        private static readonly string[] SecondSheet = { "Second sheet", "Last line" };

        private readonly string folder = Path.Combine(Path.GetTempPath(), "workbook-tests-" + Guid.NewGuid().ToString("N"));
        private readonly ExcelDocument document;

        public WorkbookToDocumentTests()
        {
            Directory.CreateDirectory(folder);
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            ExcelDocument.SetLicense("YOUR-LICENSE-KEY");

            IWorkbook workbook = new XSSFWorkbook();
            ISheet fruit = workbook.CreateSheet("Fruit");
            object[][] rows =
            {
                new object[] { "Item", "Qty" },
                new object[] { "Apples", 12.0 },
                new object[] { "Pears", 7.5 },
                new object[] { "Total", 19.5 },
                new object[] { "Merged note" }
            };
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = fruit.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is string text)
                        row.CreateCell(c).SetCellValue(text);
                    else
                        row.CreateCell(c).SetCellValue((double)rows[r][c]);
                }
            }
            IFont bold = workbook.CreateFont();
            bold.IsBold = true;
            ICellStyle boldStyle = workbook.CreateCellStyle();
            boldStyle.SetFont(bold);
            fruit.GetRow(3).GetCell(0).CellStyle = boldStyle;
            fruit.AddMergedRegion(new CellRangeAddress(4, 5, 0, 1));
            ISheet notes = workbook.CreateSheet("Notes");
            notes.CreateRow(0).CreateCell(0).SetCellValue("Second sheet");
            notes.CreateRow(1).CreateCell(0).SetCellValue("Last line");

            string path = Path.Combine(folder, "made.xlsx");
            using (FileStream stream = File.Create(path))
                workbook.Write(stream);
            document = ExcelDocument.Load(path);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static void AssertInOrder(string text, IEnumerable<string> parts)
        {
            int at = 0;
            foreach (string part in parts)
            {
                int found = text.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "\"" + part + "\" after position " + at + " in: " + text);
                at = found + part.Length;
            }
        }

        private static string PdfText(string path)
        {
            using (PdfDocument pdf = PdfDocument.Open(path))
                return string.Join(" ", pdf.GetPages().SelectMany(page => page.GetWords()).Select(word => word.Text));
        }

        private static List<XWPFTable> DocxTables(byte[] docx)
        {
            using (XWPFDocument word = new XWPFDocument(new MemoryStream(docx)))
                return word.Tables.ToList();
        }

        private static string TablesText(IEnumerable<XWPFTable> tables)
        {
            return string.Join(" ", tables.SelectMany(t => t.Rows).SelectMany(r => r.GetTableCells()).Select(c => c.GetText()));
        }

        private byte[] SaveDocx(Action<SaveOptions> set)
        {
            DocxSaveOptions options = new DocxSaveOptions();
            set(options);
            MemoryStream stream = new MemoryStream();
            document.Save(stream, options);
            return stream.ToArray();
        }

        [Fact]
        public void SavesWorkbookAsPdfDocxAndRtf()
        {
            string pdf = Path.Combine(folder, "book.pdf");
            document.Save(pdf);
            AssertInOrder(PdfText(pdf), FirstSheet.Concat(SecondSheet));
            using (PdfDocument read = PdfDocument.Open(pdf))
            {
                Page page = read.GetPage(1);
                Word first = page.GetWords().First();
                Assert.Equal("Item", first.Text);
                Assert.True(first.BoundingBox.Left >= 28 && page.Height - first.BoundingBox.Top >= 28, first.BoundingBox.ToString());
            }

            string docx = Path.Combine(folder, "book.docx");
            document.Save(docx);
            List<XWPFTable> tables = DocxTables(File.ReadAllBytes(docx));
            AssertInOrder(TablesText(tables), FirstSheet.Concat(SecondSheet));
            XWPFTableRow merged = tables[0].Rows[4];
            Assert.Single(merged.GetTableCells());
            Assert.Contains(tables[0].Rows[3].GetCell(0).Paragraphs[0].Runs, run => run.Text == "Total" && run.IsBold);

            string rtf = Path.Combine(folder, "book.rtf");
            document.Save(rtf);
            string rtfText = File.ReadAllText(rtf, Encoding.ASCII);
            Assert.StartsWith("{\\rtf", rtfText);
            AssertInOrder(rtfText, new[] { "Apples", "Pears", "Second sheet" });
        }

        [Fact]
        public void SavesWorkbookAsHtml()
        {
            string html = Path.Combine(folder, "book.html");
            document.Save(html);
            string text = WebUtility.HtmlDecode(Regex.Replace(File.ReadAllText(html), "<[^>]*>", " "));
            text = Regex.Replace(text, @"\s+", " ");
            AssertInOrder(text, FirstSheet.Concat(SecondSheet));
        }

        [Fact]
        public void SavesOnlyTheChosenSheets()
        {
            string text = TablesText(DocxTables(SaveDocx(options => options.Sheets.Indexes = new[] { 1 })));
            AssertInOrder(text, SecondSheet);
            Assert.DoesNotContain("Apples", text);
        }

        [Fact]
        public void PageScaleShrinksTheText()
        {
            double Size(byte[] docx) => DocxTables(docx)[0].Rows[1].GetCell(0).Paragraphs[0].Runs[0].FontSize;
            double full = Size(SaveDocx(options => { }));
            double half = Size(SaveDocx(options => options.PageStyle.PageScale.Value = 50));
            Assert.True(full > 0 && half <= full / 2 + 0.5 && half < full, full + " then " + half);
        }

        [Fact]
        public void PageNumberFooterHoldsTextAndFields()
        {
            byte[] docx = SaveDocx(options => options.PageStyle.PageNumFormat.Text = "Page [{pageOn}] of [{numPages}]");
            using (ZipArchive package = new ZipArchive(new MemoryStream(docx)))
            {
                string footer = package.Entries.Where(e => e.FullName.StartsWith("word/footer")).Select(e => new StreamReader(e.Open()).ReadToEnd()).First();
                AssertInOrder(footer, new[] { ">Page <", "PAGE", "> of <", "NUMPAGES" });
            }
        }
    }
}
