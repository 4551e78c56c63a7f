using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.Extractor;
using NPOI.XWPF.UserModel;
using SkiaSharp;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Enterprise.Tests.PdfFocus
{
    /// <summary>
    /// Runs a two-page PDF through PrivovanSoft.PdfFocus the way 012's Helper does: page 1 holds
    /// three columns of aligned text, page 2 a paragraph and an invisible word.
    /// </summary>
    public class PdfFocusTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pdffocus-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string source;

        public PdfFocusTests()
        {
            Directory.CreateDirectory(folder);
            source = Path.Combine(folder, "report.pdf");
            using (PdfDocumentBuilder builder = new PdfDocumentBuilder())
            {
                PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
                PdfPageBuilder table = builder.AddPage(612, 792);
                string[][] rows = { new[] { "Item", "Qty", "Price" }, new[] { "Apples", "3", "1.234,5" }, new[] { "Pears", "12", "7,25" } };
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        table.AddText(rows[r][c], 12, new PdfPoint(72 + c * 180, 700 - r * 20), font);
                    }
                }
                PdfPageBuilder text = builder.AddPage(612, 792);
                text.AddText("The second page holds a paragraph of running text", 12, new PdfPoint(72, 700), font);
                text.AddText("that goes on over two lines.", 12, new PdfPoint(72, 686), font);
                text.SetTextRenderingMode(TextRenderingMode.Neither);
                text.AddText("Hidden", 12, new PdfPoint(72, 600), font);
                File.WriteAllBytes(source, builder.Build());
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static PrivovanSoft.PdfFocus Open(string path)
        {
            PrivovanSoft.PdfFocus focus = new PrivovanSoft.PdfFocus();
            PrivovanSoft.PdfFocus.SetLicense("YOUR_PDFFOCUS_KEY");
            focus.OpenPdf(path);
            return focus;
        }

        /// <summary>
        /// Helper.PdfToWord: the options it sets from "mode", "detect_tables" and "show_invisible_text".
        /// </summary>
        private string ToWord(PrivovanSoft.PdfFocus.CWordOptions.eRenderMode mode, bool detectTables, bool showInvisibleText)
        {
            PrivovanSoft.PdfFocus focus = Open(source);
            Assert.Equal(2, focus.PageCount);
            focus.WordOptions.Format = PrivovanSoft.PdfFocus.CWordOptions.eWordDocument.Docx;
            focus.WordOptions.RenderMode = mode;
            focus.WordOptions.DetectTables = detectTables;
            focus.WordOptions.KeepCharScaleAndSpacing = true;
            focus.WordOptions.ShowInvisibleText = showInvisibleText;
            string target = folder + "report.docx";
            Assert.Equal(0, focus.ToWord(target));
            return target;
        }

        private static string DocumentXml(string docx)
        {
            using (ZipArchive zip = ZipFile.OpenRead(docx))
            using (StreamReader reader = new StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void ToWordExactKeepsBothPagesWithAPageBreakAndTheColumnsAsATable()
        {
            string docx = ToWord(PrivovanSoft.PdfFocus.CWordOptions.eRenderMode.Exact, true, false);

            using (FileStream stream = File.OpenRead(docx))
            {
                XWPFDocument document = new XWPFDocument(stream);
                string text = new XWPFWordExtractor(document).Text;
                Assert.Contains("The second page holds a paragraph of running text", text);
                Assert.DoesNotContain("Hidden", text);
                XWPFTable table = Assert.Single(document.Tables);
                Assert.Equal(3, table.NumberOfRows);
                Assert.Equal(new[] { "Apples", "3", "1.234,5" }, table.GetRow(1).GetTableCells().Select(c => c.GetText()));
            }
            Assert.Contains("<w:br w:type=\"page\"", DocumentXml(docx));
        }

        [Fact]
        public void ToWordContinuousRunsThePagesOnAndKeepsInvisibleTextWhenAsked()
        {
            string docx = ToWord(PrivovanSoft.PdfFocus.CWordOptions.eRenderMode.Continuous, false, true);

            using (FileStream stream = File.OpenRead(docx))
            {
                XWPFDocument document = new XWPFDocument(stream);
                string text = new XWPFWordExtractor(document).Text;
                Assert.Contains("Apples 3 1.234,5", text);
                Assert.Contains("The second page holds a paragraph of running text that goes on over two lines.", text);
                Assert.Contains("Hidden", text);
                Assert.Empty(document.Tables);
            }
            Assert.DoesNotContain("w:type=\"page\"", DocumentXml(docx));
        }

        [Fact]
        public void ToExcelReadsNumbersWithTheCulturesSeparators()
        {
            PrivovanSoft.PdfFocus focus = Open(source);
            focus.ExcelOptions.ConvertNonTabularDataToSpreadsheet = true;
            focus.ExcelOptions.PreservePageLayout = true;
            CultureInfo culture = new CultureInfo("en-US");
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";
            focus.ExcelOptions.CultureInfo = culture;
            string target = folder + "report.xlsx";

            Assert.Equal(0, focus.ToExcel(target));

            using (FileStream stream = File.OpenRead(target))
            {
                XSSFWorkbook workbook = new XSSFWorkbook(stream);
                ISheet table = workbook.GetSheet("Page 1");
                Assert.Equal("Item", table.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal(1234.5, table.GetRow(1).GetCell(2).NumericCellValue);
                Assert.Equal(7.25, table.GetRow(2).GetCell(2).NumericCellValue);
                Assert.StartsWith("The second page", workbook.GetSheet("Page 2").GetRow(0).GetCell(0).StringCellValue);
                // Without a valid key ExcelDocument adds its notice sheet.
                Assert.NotNull(workbook.GetSheet("Free_Version"));
            }
        }

        [Fact]
        public void ToImagesWritesOnePngAPageSizedByTheDpi()
        {
            foreach (int dpi in new[] { 100, 200 })
            {
                PrivovanSoft.PdfFocus focus = Open(source);
                focus.ImageOptions.ImageFormat = PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Png;
                focus.ImageOptions.Dpi = dpi;

                Assert.Equal(0, focus.ToImages(Path.TrimEndingDirectorySeparator(folder), "report" + dpi, out string[] files));

                Assert.Equal(new[] { folder + "report" + dpi + "1.png", folder + "report" + dpi + "2.png" }, files);
                foreach (string file in files)
                {
                    using (SKCodec codec = SKCodec.Create(file))
                    {
                        Assert.Equal(SKEncodedImageFormat.Png, codec.EncodedFormat);
                        Assert.Equal(612 * dpi / 72, codec.Info.Width);
                        Assert.Equal(792 * dpi / 72, codec.Info.Height);
                    }
                }
            }
        }

        [Fact]
        public void ToImagesWritesTiffAsTif()
        {
            PrivovanSoft.PdfFocus focus = Open(source);
            focus.ImageOptions.ImageFormat = PrivovanSoft.PdfFocus.CImageOptions.ImageFormats.Tiff;
            focus.ImageOptions.Dpi = 72;

            Assert.Equal(0, focus.ToImages(Path.TrimEndingDirectorySeparator(folder), "report", out string[] files));

            Assert.Equal(folder + "report2.tif", files[1]);
            using (Tiff tiff = Tiff.Open(files[0], "r"))
            {
                Assert.Equal(612, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                Assert.Equal(792, tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt());
            }
        }

        [Fact]
        public void ATextFileNamedPdfHasNoPages()
        {
            string path = folder + "notes.pdf";
            File.WriteAllText(path, "These are plain notes, not a PDF.");

            PrivovanSoft.PdfFocus focus = Open(path);

            Assert.Equal(0, focus.PageCount);
        }
    }
}
