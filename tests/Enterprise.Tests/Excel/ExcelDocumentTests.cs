using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using PrivovanSoft.Excel;
using Xunit;
using LineStyle = PrivovanSoft.Excel.LineStyle;

namespace Enterprise.Tests.Excel
{
    /// <summary>
    /// Opens, reads and saves workbooks through ExcelDocument the way 001's MainWindow does.
    /// </summary>
    public class ExcelDocumentTests : IDisposable
    {
        private static readonly byte[] Png =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52, 0x00, 0x00, 0x00, 0x01,
            0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53, 0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41,
            0x54, 0x78, 0x9C, 0x63, 0xF8, 0xCF, 0xC0, 0x00, 0x00, 0x03, 0x01, 0x01, 0x00, 0xC9, 0xFE, 0x92, 0xEF, 0x00, 0x00, 0x00,
            0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };

        private readonly string folder = Path.Combine(Path.GetTempPath(), "excel-tests-" + Guid.NewGuid().ToString("N"));

        public ExcelDocumentTests()
        {
            Directory.CreateDirectory(folder);
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            ExcelDocument.SetLicense("YOUR-LICENSE-KEY");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Two sheets, the second active: values, a formula with its cached result, a styled cell,
        /// a merged range, a wide column, a tall row, a hidden column and row, and a picture.
        /// </summary>
        private string MakeWorkbook(IWorkbook workbook, string name)
        {
            workbook.CreateSheet("Data").CreateRow(0).CreateCell(0).SetCellValue("first sheet");
            ISheet sheet = workbook.CreateSheet("Summary");
            workbook.SetActiveSheet(1);
            workbook.SetSelectedTab(1);

            IRow row0 = sheet.CreateRow(0);
            ICell title = row0.CreateCell(0);
            title.SetCellValue("Total");
            IFont font = workbook.CreateFont();
            font.FontName = "Courier New";
            font.FontHeightInPoints = 14;
            font.IsBold = true;
            font.IsItalic = true;
            font.Underline = FontUnderlineType.Single;
            ICellStyle style = workbook.CreateCellStyle();
            style.SetFont(font);
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Top;
            style.WrapText = true;
            style.FillPattern = NPOI.SS.UserModel.FillPattern.SolidForeground;
            style.FillForegroundColor = IndexedColors.Yellow.Index;
            style.BorderBottom = BorderStyle.Thin;
            style.BottomBorderColor = IndexedColors.Red.Index;
            title.CellStyle = style;
            row0.CreateCell(1).SetCellValue(41.5);

            IRow row1 = sheet.CreateRow(1);
            row1.Height = 600;
            ICell formula = row1.CreateCell(1);
            formula.SetCellFormula("B1+1");
            formula.SetCellValue(42.5);

            sheet.CreateRow(2).CreateCell(0).SetCellValue("Merged");
            sheet.AddMergedRegion(new CellRangeAddress(2, 3, 0, 2));
            sheet.SetColumnWidth(1, 20 * 256);
            sheet.SetColumnHidden(3, true);
            sheet.CreateRow(4).ZeroHeight = true;

            int picture = workbook.AddPicture(Png, PictureType.PNG);
            IClientAnchor anchor = workbook.GetCreationHelper().CreateClientAnchor();
            anchor.Col1 = 1;
            anchor.Row1 = 5;
            anchor.Col2 = 3;
            anchor.Row2 = 8;
            sheet.CreateDrawingPatriarch().CreatePicture(anchor, picture);

            string path = Path.Combine(folder, name);
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            return path;
        }

        /// <summary>
        /// Reads the document as MainWindow does: tabs, the active sheet, the grid size, cell text
        /// or formula, merged ranges, styles, sizes, hidden flags and pictures.
        /// </summary>
        private static void AssertReadsLikeViewer(ExcelDocument document)
        {
            Assert.Equal("Data", document.Worksheets[0].Name);
            Assert.Equal("Summary", document.Worksheets[1].Name);
            ExcelWorksheet sheet = document.Worksheets.ActiveWorksheet;
            Assert.Same(document.Worksheets[1], sheet);

            CellRange used = sheet.GetUsedCellRange(true);
            Assert.Equal(3, used.LastRowIndex);
            Assert.Equal(2, used.LastColumnIndex);

            Assert.Equal("Total", sheet.Cells[0, 0].Value);
            Assert.Equal(41.5, sheet.Cells[0, 1].Value);
            Assert.True(sheet.Cells[0, 1].Style.IsDefault);
            ExcelCell formula = sheet.Cells[1, 1];
            Assert.Equal("=B1+1", formula.Formula);
            Assert.Equal(42.5, formula.Value);
            Assert.Equal("B2", formula.Position);

            ExcelCell merged = sheet.Cells[3, 2];
            Assert.Equal("A3", merged.MergedRange.StartPosition);
            Assert.Equal("C4", merged.MergedRange.EndPosition);
            Assert.Equal("Merged", merged.Value);
            Assert.Null(sheet.Cells[0, 0].MergedRange);

            CellStyle style = sheet.Cells[0, 0].Style;
            Assert.False(style.IsDefault);
            Assert.Equal("Courier New", style.Font.Name);
            Assert.Equal(14, style.Font.Size);
            Assert.True(style.Font.Weight >= 600);
            Assert.True(style.Font.Italic);
            Assert.Equal(UnderlineStyle.Single, style.Font.UnderlineStyle);
            Assert.Equal(HorizontalAlignmentStyle.Center, style.HorizontalAlignment);
            Assert.Equal(VerticalAlignmentStyle.Top, style.VerticalAlignment);
            Assert.True(style.WrapText);
            Assert.Equal(PrivovanSoft.Excel.FillPattern.Solid, style.Fill.FillStyle);
            Assert.Equal((255, 255, 0), (style.Fill.ForegroundColor.Red, style.Fill.ForegroundColor.Green, style.Fill.ForegroundColor.Blue));
            CellBorder bottom = style.Borders[SingleBorder.Bottom];
            Assert.Equal(LineStyle.Thin, bottom.LineStyle);
            Assert.Equal((255, 0, 0), (bottom.LineColor.Red, bottom.LineColor.Green, bottom.LineColor.Blue));
            Assert.Equal(LineStyle.None, style.Borders[SingleBorder.Top].LineStyle);

            Assert.Equal(20 * 256, sheet.Columns[1].Width);
            Assert.Equal(600, sheet.Rows[1].Height);
            Assert.True(sheet.Columns[3].Hidden);
            Assert.False(sheet.Columns[2].Hidden);
            Assert.True(sheet.Rows[4].Hidden);

            ExcelPicture picture = Assert.Single(sheet.Pictures);
            Assert.Equal(Png, picture.ImageBytes);
            Assert.Equal((1, 5), (picture.TopLeftCell.Column.Index, picture.TopLeftCell.Row.Index));
            Assert.Equal((3, 8), (picture.BottomRightCell.Column.Index, picture.BottomRightCell.Row.Index));
        }

        [Fact]
        public void OpensCsvWithDetectedSeparator()
        {
            string path = Path.Combine(folder, "fruit.csv");
            File.WriteAllText(path, "Name;Amount;Note\nApples;1.5;\"red; \"\"green\"\"\"\n\nPears;;x\n");

            ExcelDocument document = ExcelDocument.Load(path);

            ExcelWorksheet sheet = Assert.Single(document.Worksheets);
            Assert.Equal("Sheet 1", sheet.Name);
            Assert.Equal("Name", sheet.Cells[0, 0].Value);
            Assert.Equal(1.5, sheet.Cells[1, 1].Value);
            Assert.Equal("red; \"green\"", sheet.Cells[1, 2].Value);
            Assert.Null(sheet.Cells[2, 0].Value);
            Assert.Null(sheet.Cells[3, 1].Value);
            Assert.Equal("x", sheet.Cells[3, 2].Value);
        }

        [Fact]
        public void OpensXlsx()
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new XSSFWorkbook(), "made.xlsx"));

            AssertReadsLikeViewer(document);
        }

        /// <summary>
        /// Some writers give the default fill as a bare &lt;patternFill/&gt;, which the format reads as no fill.
        /// </summary>
        [Fact]
        public void OpensXlsxWhoseDefaultFillHasNoPatternType()
        {
            IWorkbook workbook = new XSSFWorkbook();
            IFont bold = workbook.CreateFont();
            bold.IsBold = true;
            ICellStyle style = workbook.CreateCellStyle();
            style.SetFont(bold);
            ICell cell = workbook.CreateSheet("Data").CreateRow(0).CreateCell(0);
            cell.SetCellValue("Bold");
            cell.CellStyle = style;
            string path = Path.Combine(folder, "bare-fill.xlsx");
            using (FileStream stream = File.Create(path))
                workbook.Write(stream);
            using (ZipArchive package = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                ZipArchiveEntry styles = package.GetEntry("xl/styles.xml");
                string xml;
                using (StreamReader reader = new StreamReader(styles.Open()))
                    xml = reader.ReadToEnd();
                Assert.Contains("<patternFill patternType=\"none\"/>", xml);
                styles.Delete();
                using (StreamWriter writer = new StreamWriter(package.CreateEntry("xl/styles.xml").Open()))
                    writer.Write(xml.Replace("<patternFill patternType=\"none\"/>", "<patternFill/>"));
            }

            ExcelCell loaded = ExcelDocument.Load(path).Worksheets[0].Cells[0, 0];

            Assert.Equal("Bold", loaded.Value);
            Assert.Equal(700, loaded.Style.Font.Weight);
        }

        [Fact]
        public void OpensXls()
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new HSSFWorkbook(), "made.xls"));

            AssertReadsLikeViewer(document);
        }

        /// <summary>
        /// The CSV holds the active sheet; a formula is written as its last value, and a merged
        /// range once, in its top-left cell.
        /// </summary>
        [Fact]
        public void SavesCsvAndLoadsItBack()
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new XSSFWorkbook(), "made.xlsx"));
            string path = Path.Combine(folder, "saved.csv");

            document.Save(path);
            ExcelDocument loaded = ExcelDocument.Load(path);

            ExcelWorksheet sheet = loaded.Worksheets[0];
            Assert.Equal("Total", sheet.Cells[0, 0].Value);
            Assert.Equal(41.5, sheet.Cells[0, 1].Value);
            Assert.Equal(42.5, sheet.Cells[1, 1].Value);
            Assert.Equal("Merged", sheet.Cells[2, 0].Value);
            Assert.Null(sheet.Cells[2, 1].Value);
            Assert.Null(sheet.Cells[3, 0].Value);
        }

        /// <summary>
        /// Without a licence the save adds the notice sheet; everything else comes back as it was.
        /// </summary>
        [Theory]
        [InlineData("saved.xlsx")]
        [InlineData("saved.xls")]
        public void SavesWorkbookAndLoadsItBack(string name)
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new XSSFWorkbook(), "made.xlsx"));
            string path = Path.Combine(folder, name);

            document.Save(path);
            ExcelDocument loaded = ExcelDocument.Load(path);

            AssertReadsLikeViewer(loaded);
            Assert.Equal(new[] { "Data", "Summary", "Free_Version" }, loaded.Worksheets.Select(sheet => sheet.Name).ToArray());
            Assert.IsType<string>(loaded.Worksheets[2].Cells[0, 0].Value);
        }

        /// <summary>
        /// A document saved a second time keeps one notice sheet.
        /// </summary>
        [Fact]
        public void SavesWorkbookTwiceAndLoadsItBack()
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new XSSFWorkbook(), "made.xlsx"));
            string path = Path.Combine(folder, "saved.xlsx");

            document.Save(path);
            document.Save(path);
            ExcelDocument loaded = ExcelDocument.Load(path);

            AssertReadsLikeViewer(loaded);
            Assert.Equal(new[] { "Data", "Summary", "Free_Version" }, loaded.Worksheets.Select(sheet => sheet.Name).ToArray());
            Assert.IsType<string>(loaded.Worksheets[2].Cells[0, 0].Value);
        }

        /// <summary>
        /// Cells share a loaded style's record, so changing one cell's style must leave the others.
        /// </summary>
        [Fact]
        public void ChangingSharedStyleLeavesOtherCells()
        {
            ExcelDocument document = ExcelDocument.Load(MakeWorkbook(new XSSFWorkbook(), "made.xlsx"));
            ExcelWorksheet sheet = document.Worksheets.ActiveWorksheet;
            sheet.Cells[5, 5].Style = sheet.Cells[0, 0].Style;

            sheet.Cells[5, 5].Style.Font.Italic = false;

            Assert.True(sheet.Cells[0, 0].Style.Font.Italic);
            Assert.False(sheet.Cells[5, 5].Style.Font.Italic);
            Assert.Equal("Courier New", sheet.Cells[5, 5].Style.Font.Name);
        }

        [Theory]
        [InlineData("broken.xlsx")]
        [InlineData("broken.xls")]
        public void MalformedFileGivesLibraryError(string name)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "this is not a workbook");

            Assert.Throws<AppException>(() => ExcelDocument.Load(path));
        }
    }
}
