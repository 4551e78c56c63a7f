using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PrivovanSoft.Excel;

namespace PrivovanSoft
{
    /// <summary>
    /// Converts a PDF document to Word (DOCX), Excel (XLSX) and page images (JPEG, PNG, TIFF).
    /// Open the PDF with OpenPdf; PageCount stays 0 when the file is not a PDF.
    /// </summary>
    public sealed class PdfFocus
    {
        #region Private variables

        private static string licenseKey;

        private byte[] pdf;
        private int pageCount;
        private readonly CWordOptions wordOptions = new CWordOptions();
        private readonly CExcelOptions excelOptions = new CExcelOptions();
        private readonly CImageOptions imageOptions = new CImageOptions();

        #endregion

        #region Options

        /// <summary>
        /// Options of the conversion to Word.
        /// </summary>
        public sealed class CWordOptions
        {
            public enum eWordDocument
            {
                Docx
            }

            /// <summary>
            /// Flowing: lines flow into paragraphs, one Word page a PDF page. Exact: every line
            /// keeps its own paragraph, indent and spacing. Continuous: as Flowing, with the pages
            /// run on without page breaks.
            /// </summary>
            public enum eRenderMode
            {
                Flowing,
                Exact,
                Continuous
            }

            public eWordDocument Format { get; set; } = eWordDocument.Docx;

            public eRenderMode RenderMode { get; set; } = eRenderMode.Flowing;

            /// <summary>
            /// Text standing in aligned columns becomes a table.
            /// </summary>
            public bool DetectTables { get; set; } = true;

            /// <summary>
            /// Not used by this build (see the README).
            /// </summary>
            public bool KeepCharScaleAndSpacing { get; set; } = true;

            /// <summary>
            /// Also writes text drawn with an invisible rendering mode (such as an OCR layer).
            /// </summary>
            public bool ShowInvisibleText { get; set; }
        }

        /// <summary>
        /// Options of the conversion to Excel: one worksheet a page, each line of a table a row.
        /// </summary>
        public sealed class CExcelOptions
        {
            /// <summary>
            /// Also writes the text that stands in no table, each line a row.
            /// </summary>
            public bool ConvertNonTabularDataToSpreadsheet { get; set; }

            /// <summary>
            /// Not used by this build (see the README).
            /// </summary>
            public bool PreservePageLayout { get; set; }

            /// <summary>
            /// A cell whose text is a number in this culture's separators gets that number.
            /// </summary>
            public CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Options of the conversion to page images.
        /// </summary>
        public sealed class CImageOptions
        {
            public enum ImageFormats
            {
                Jpeg,
                Png,
                Tiff
            }

            public ImageFormats ImageFormat { get; set; } = ImageFormats.Png;

            /// <summary>
            /// Resolution in dots per inch: a page of 612 points is 850 pixels wide at 100 dpi.
            /// </summary>
            public int Dpi { get; set; } = 96;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Use this method to set license key string
        /// </summary>
        /// <param name="key">string license</param>
        public static void SetLicense(string key)
        {
            PdfFocus.licenseKey = key;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Opens a PDF file. A file that is not a PDF leaves PageCount at 0.
        /// </summary>
        public void OpenPdf(string path)
        {
            this.pdf = File.ReadAllBytes(path);
            this.pageCount = PdfPageLayout.CountPages(this.pdf);
            if (this.pageCount == 0)
            {
                this.pdf = null;
            }
        }

        /// <summary>
        /// Writes the open PDF as a DOCX file. Returns 0 on success, 1 when no PDF is open.
        /// </summary>
        public int ToWord(string path)
        {
            if (this.pdf == null)
            {
                return 1;
            }
            List<PdfPageLayout> pages = PdfPageLayout.Read(this.pdf, this.wordOptions.ShowInvisibleText, this.wordOptions.DetectTables);
            WordPageWriter.Write(pages, path, this.wordOptions.RenderMode == CWordOptions.eRenderMode.Exact,
                this.wordOptions.RenderMode != CWordOptions.eRenderMode.Continuous);
            return 0;
        }

        /// <summary>
        /// Writes the open PDF as an XLSX file through ExcelDocument, one worksheet a page
        /// ("Page 1", ...). Returns 0 on success, 1 when no PDF is open.
        /// </summary>
        public int ToExcel(string path)
        {
            if (this.pdf == null)
            {
                return 1;
            }
            ExcelDocument document = new ExcelDocument();
            List<PdfPageLayout> pages = PdfPageLayout.Read(this.pdf, false, true);
            for (int p = 0; p < pages.Count; p++)
            {
                ExcelWorksheet sheet = document.Worksheets.Add("Page " + (p + 1));
                int row = 0;
                foreach (PdfPageLayout.Block block in pages[p].Blocks)
                {
                    if (!block.IsTable && !this.excelOptions.ConvertNonTabularDataToSpreadsheet)
                    {
                        continue;
                    }
                    foreach (PdfPageLayout.Line line in block.Lines)
                    {
                        for (int c = 0; c < line.Cells.Count; c++)
                        {
                            double number;
                            string text = line.Cells[c].Text;
                            if (double.TryParse(text, NumberStyles.Number, this.excelOptions.CultureInfo, out number))
                            {
                                sheet.Cells[row, c].Value = number;
                            }
                            else
                            {
                                sheet.Cells[row, c].Value = text;
                            }
                        }
                        row++;
                    }
                }
            }
            document.Save(path, new XlsxSaveOptions());
            return 0;
        }

        /// <summary>
        /// Writes one image a page into dir, named baseName + page number + "." + extension
        /// (jpg, png or tif), and gives their paths. Returns 0 on success, 1 when no PDF is open.
        /// </summary>
        public int ToImages(string dir, string baseName, out string[] files)
        {
            files = null;
            if (this.pdf == null)
            {
                return 1;
            }
            files = PageImageWriter.Write(this.pdf, dir, baseName, this.imageOptions.ImageFormat, this.imageOptions.Dpi);
            return 0;
        }

        #endregion

        #region Properties

        public int PageCount
        {
            get { return this.pageCount; }
        }

        public CWordOptions WordOptions
        {
            get { return this.wordOptions; }
        }

        public CExcelOptions ExcelOptions
        {
            get { return this.excelOptions; }
        }

        public CImageOptions ImageOptions
        {
            get { return this.imageOptions; }
        }

        #endregion
    }
}
