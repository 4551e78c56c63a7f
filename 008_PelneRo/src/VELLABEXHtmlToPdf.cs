using PrivovanSoft.Document;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PelneRo
{
    // 013's stand-in PageMargins (global namespace) would otherwise win over the document's own.
    using PageMargins = PrivovanSoft.Document.PageMargins;

    /// <summary>
    /// Shared helper that renders HTML to a landscape PDF with fixed margins; both public methods
    /// apply identical page settings, so a change to one should be mirrored in the other.
    /// </summary>
    public class VELLABEXHtmlToPdf
    {
        private const string SerialKey = "YOUR_SERIAL_KEY";

        public VELLABEXHtmlToPdf() { }

        /// <summary>
        /// To Convert Html String to Pdf File
        /// </summary>
        public bool ConvertHtmlStringToPDFFile(string strHtmlString, string strPdfFilePath)
        {
            byte[] bytes;
            // Set before every load because DocumentCore.Serial is static and shared by all
            // callers in the process.
            DocumentCore.Serial = SerialKey;
            DocumentCore docPDF = null;

            //Get Html String to MemoryStream
            using (MemoryStream htmlLoadStream = new MemoryStream(Encoding.UTF8.GetBytes(strHtmlString)))
            {
                HtmlLoadOptions loadOptions = new HtmlLoadOptions();
                PageMargins margins = new PageMargins();
                margins.Top = 30F;
                margins.Bottom = 10F;
                margins.Left = 20F;
                margins.Right = 20F;

                loadOptions.PageSetup.Orientation = PrivovanSoft.Document.Orientation.Landscape;
                loadOptions.PageSetup.PageMargins = margins;
                // Shrinks wide tables to the page width so report columns are not cut off at the
                // right margin.
                loadOptions.TableFitWidthByPage = true;
                //Load Html Document from Memory Stream
                docPDF = DocumentCore.Load(htmlLoadStream, loadOptions);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                //Convert Html Document to Pdf Memory Stream
                docPDF.Save(ms, new PdfSaveOptions());
                // The whole PDF is buffered in memory first, so the target file is only written
                // after Save succeeds.
                bytes = ms.ToArray();
            }

            //Generate Pdf file
            File.WriteAllBytes(strPdfFilePath, bytes);

            // Returns true whenever it finishes; any failure surfaces as an exception, never as
            // false.
            return true;
        }

        /// <summary>
        /// To Convert Html File to Pdf File
        /// </summary>
        public bool ConvertHtmlFileToPDFFile(string strHtmlFilePath, string strPdfFilePath)
        {
            byte[] bytes;
            DocumentCore.Serial = SerialKey;
            DocumentCore docPDF = null;

            // ReadAllText detects the file's encoding, and the text is then re-encoded as UTF-8
            // for the loader.
            string strHtmlString = string.Empty;

            //Get Html file to String
            strHtmlString = File.ReadAllText(strHtmlFilePath);

            //Get Html String to MemoryStream
            using (MemoryStream htmlLoadStream = new MemoryStream(Encoding.UTF8.GetBytes(strHtmlString)))
            {
                HtmlLoadOptions loadOptions = new HtmlLoadOptions();
                PageMargins margins = new PageMargins();
                margins.Top = 30F;
                margins.Bottom = 10F;
                margins.Left = 20F;
                margins.Right = 20F;

                loadOptions.PageSetup.Orientation = PrivovanSoft.Document.Orientation.Landscape;
                loadOptions.PageSetup.PageMargins = margins;
                loadOptions.TableFitWidthByPage = true;
                //Load Html Document from Memory Stream
                docPDF = DocumentCore.Load(htmlLoadStream, loadOptions);
            }

            // As above, an existing file at strPdfFilePath is overwritten only once the PDF bytes
            // are complete.
            using (MemoryStream ms = new MemoryStream())
            {
                //Convert Html Document to Pdf Memory Stream
                docPDF.Save(ms, new PdfSaveOptions());
                bytes = ms.ToArray();
            }

            //Generate Pdf file
            File.WriteAllBytes(strPdfFilePath, bytes);

            return true;
        }
    }
}
