/*
 * Loads HTML by converting it to RTF and handing that RTF to the RTF loader, so HTML gets no
 * document model of its own here. LoadDocument reads the whole stream as bytes and turns them into
 * a string. It runs an HtmlToRtf converter set to RTF output, writes the result into a memory
 * stream and returns what DocumentCore.Load builds from it with default RTF options. LoadContent
 * does the same conversion for an HTML string and passes the RTF text to RtfReader.LoadContent.
 * Both paths set up the converter through ApplySettings, which copies page size, margins,
 * orientation and table and link options from HtmlLoadOptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Markup;
using Sautinsoft;
using PrivovanSoft.Document.Html;

namespace PrivovanSoft.Document.Html
{
    // This is an internal type, you should not use it as it may change in the future.
    // You should always pass path of a file you have to open or any loading options you want to create or modify
    // and allow DocumentCore.Load to create correct reader automatically in accordance with the file type.

    #region HtmlReader Class

    internal class HtmlReader : IDocumentReader
    {
        /// <summary>
        /// The options argument must be an HtmlLoadOptions, because both casts below depend on it.
        /// The stream must be able to report its Length. Only the HTML options shape the
        /// conversion; the second, RTF step always uses LoadOptions.RtfDefault.
        /// </summary>
        public DocumentCore LoadDocument(Stream stream, LoadOptions options)
        {
            string input = string.Empty;
            using (System.IO.BinaryReader sr = new BinaryReader(stream, (options as HtmlLoadOptions).Encoding))
            {
                // The byte count comes from stream.Length cast to int, so the whole input must fit
                // in one byte array. ReadBytes returns fewer bytes if the stream ends before that
                // count is reached.
                byte[] dt = sr.ReadBytes((int)stream.Length);
                // Decoding is left to ToUtf8.Convert, which receives the raw bytes and the count
                // of bytes to use; its string is what the converter parses.
                input = Html.ToUtf8.Convert(dt, dt.Length);
            }

            string output = string.Empty;
            string assembly = string.Empty;
            string version = string.Empty;
            string sn = string.Empty;
            LicensingV23.GetAssemblyNameAndVersion(out assembly, out version, out sn);

            PrivovanSoft.HtmlToRtf h = new PrivovanSoft.HtmlToRtf(DocumentCore.Serial);
            h.OutputFormat = HtmlToRtf.eOutputFormat.Rtf;
            // The settings must be in place before ConvertString is called, because the RTF string
            // it returns is final.
            ApplySettings(h, (HtmlLoadOptions)options);
            string result = h.ConvertString(input);

            using (MemoryStream ms = new MemoryStream())
            {
                // RTF is a 7-bit text format, so the converter's string is written as ASCII bytes.
                using (StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.ASCII))
                {
                    sw.Write(result);
                    // Flush moves the writer's buffered text into ms. Without it the stream could
                    // still be empty when Load reads it.
                    sw.Flush();
                    // After writing, the position sits at the end of ms, so it is moved back to
                    // the start before loading.
                    ms.Seek(0, SeekOrigin.Begin);
                    // Load runs while ms and the writer are still open, so the returned document
                    // is fully built before the using blocks dispose of them.
                    return DocumentCore.Load(ms, LoadOptions.RtfDefault);
                }
            }
        }

        /// <summary>
        /// Unlike LoadDocument, there is no byte decoding and no memory stream here: the caller's
        /// text is already a string. The elements come from RtfReader.LoadContent against the given
        /// document.
        /// </summary>
        public IEnumerable<Element> LoadContent(DocumentCore document, string text, LoadOptions loadOptions)
        {
            PrivovanSoft.HtmlToRtf h = new PrivovanSoft.HtmlToRtf(DocumentCore.Serial);
            h.OutputFormat = HtmlToRtf.eOutputFormat.Rtf;
            ApplySettings(h, (HtmlLoadOptions)loadOptions);
            string result = h.ConvertString(text);

            PrivovanSoft.Document.Rtf.RtfReader rr = new Rtf.RtfReader();
            return rr.LoadContent(document, result, LoadOptions.RtfDefault);
        }

        /// <summary>
        /// Changes the converter in place. Each named paper type calls the matching preset on
        /// PageSize, and Custom copies PageHeight and PageWidth as they are. A paper type not
        /// listed in the switch leaves the converter's page size unchanged. Margins, orientation
        /// and the four flags at the end are copied for every paper type.
        /// </summary>
        internal static void ApplySettings(HtmlToRtf h, HtmlLoadOptions lo)
        {
            switch (lo.PageSetup.PaperType)
            {
                case PrivovanSoft.Document.PaperType.Custom:
                    h.PageStyle.PageSize.Height._value = lo.PageSetup.PageHeight;
                    h.PageStyle.PageSize.Width._value = lo.PageSetup.PageWidth;
                    break;
                case PrivovanSoft.Document.PaperType.A0:
                    h.PageStyle.PageSize.A0();
                    break;
                case PrivovanSoft.Document.PaperType.A1:
                    h.PageStyle.PageSize.A1();
                    break;
                case PrivovanSoft.Document.PaperType.A2:
                    h.PageStyle.PageSize.A2();
                    break;
                case PrivovanSoft.Document.PaperType.A3:
                    h.PageStyle.PageSize.A3();
                    break;
                case PrivovanSoft.Document.PaperType.A4:
                    h.PageStyle.PageSize.A4();
                    break;
                case PrivovanSoft.Document.PaperType.A5:
                    h.PageStyle.PageSize.A5();
                    break;
                case PrivovanSoft.Document.PaperType.A6:
                    h.PageStyle.PageSize.A6();
                    break;
                case PrivovanSoft.Document.PaperType.A7:
                    h.PageStyle.PageSize.A7();
                    break;
                case PrivovanSoft.Document.PaperType.B0:
                    h.PageStyle.PageSize.B0();
                    break;
                case PrivovanSoft.Document.PaperType.B1:
                    h.PageStyle.PageSize.B1();
                    break;
                case PrivovanSoft.Document.PaperType.B2:
                    h.PageStyle.PageSize.B2();
                    break;
                case PrivovanSoft.Document.PaperType.B3:
                    h.PageStyle.PageSize.B3();
                    break;
                case PrivovanSoft.Document.PaperType.B4:
                    h.PageStyle.PageSize.B4();
                    break;
                case PrivovanSoft.Document.PaperType.B5:
                    h.PageStyle.PageSize.B5();
                    break;
                case PrivovanSoft.Document.PaperType.B6:
                    h.PageStyle.PageSize.B6();
                    break;
                case PrivovanSoft.Document.PaperType.B7:
                    h.PageStyle.PageSize.B7();
                    break;
                case PrivovanSoft.Document.PaperType.C0:
                    h.PageStyle.PageSize.C0();
                    break;
                case PrivovanSoft.Document.PaperType.C1:
                    h.PageStyle.PageSize.C1();
                    break;
                case PrivovanSoft.Document.PaperType.C2:
                    h.PageStyle.PageSize.C2();
                    break;
                case PrivovanSoft.Document.PaperType.C3:
                    h.PageStyle.PageSize.C3();
                    break;
                case PrivovanSoft.Document.PaperType.C4:
                    h.PageStyle.PageSize.C4();
                    break;
                case PrivovanSoft.Document.PaperType.C5:
                    h.PageStyle.PageSize.C5();
                    break;
                case PrivovanSoft.Document.PaperType.C6:
                    h.PageStyle.PageSize.C6();
                    break;
                case PrivovanSoft.Document.PaperType.C7:
                    h.PageStyle.PageSize.C7();
                    break;
                case PrivovanSoft.Document.PaperType.EnvelopeC5:
                    h.PageStyle.PageSize.EnvelopeC5();
                    break;
                case PrivovanSoft.Document.PaperType.EnvelopeC6:
                    h.PageStyle.PageSize.EnvelopeC6();
                    break;
                case PrivovanSoft.Document.PaperType.EnvelopeDL:
                    h.PageStyle.PageSize.EnvelopeDL();
                    break;
                case PrivovanSoft.Document.PaperType.Executive:
                    h.PageStyle.PageSize.Executive();
                    break;
                case PrivovanSoft.Document.PaperType.LedgerTabloid:
                    h.PageStyle.PageSize.LedgerTabloid();
                    break;
                case PrivovanSoft.Document.PaperType.Legal:
                    h.PageStyle.PageSize.Legal();
                    break;
                case PrivovanSoft.Document.PaperType.Letter:
                    h.PageStyle.PageSize.Letter();
                    break;
                case PrivovanSoft.Document.PaperType.Paper11x17:
                    h.PageStyle.PageSize.Paper11x17();
                    break;
            }

            // Margins go straight into _value with no unit conversion in this method, so they keep
            // whatever unit PageSetup holds.
            h.PageStyle.PageMarginTop._value = lo.PageSetup.PageMargins.Top;
            h.PageStyle.PageMarginRight._value = lo.PageSetup.PageMargins.Right;
            h.PageStyle.PageMarginBottom._value = lo.PageSetup.PageMargins.Bottom;
            h.PageStyle.PageMarginLeft._value = lo.PageSetup.PageMargins.Left;
            // Only Portrait is tested, so every other orientation value selects Landscape.
            // Orientation is applied after the page size has been chosen.
            if (lo.PageSetup.Orientation == PrivovanSoft.Document.Orientation.Portrait)
                h.PageStyle.PageOrientation.Portrait();
            else
                h.PageStyle.PageOrientation.Landscape();
            
            // These four settings are copied whatever the page setup is. BaseAddress becomes the
            // converter's BaseURL.
            h.TableFitWidthByPage = lo.TableFitWidthByPage;
            h.BaseURL = lo.BaseAddress;
            h.TableFastProcessing = lo.TableFastProcessing;
            h.PreserveHyperlinks = lo.PreserveHyperlinks;
        }
    }

    #endregion
}
