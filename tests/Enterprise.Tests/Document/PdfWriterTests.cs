using System.IO;
using System.Linq;
using System.Text;
using XDocument = System.Xml.Linq.XDocument;
using XNamespace = System.Xml.Linq.XNamespace;
using PrivovanSoft.Document;
using UglyToad.PdfPig;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// 003's PDF writer through DocumentCore.Save: a document loaded from RTF (the last steps of
    /// 008's HTML to PDF path, which DocumentConversionTests runs whole), read back with PdfPig.
    /// </summary>
    public class PdfWriterTests
    {
        private static byte[] Save(PdfSaveOptions options, string author = null)
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\paperw15840\paperh12240\landscape" +
                @"\pard\b\fs36 Quarterly report\b0\fs24\par\pard Revenue grew in \b every\b0  region.\par" +
                @"\trowd\cellx3000\cellx6000 North\cell South\cell\row\trowd\cellx3000\cellx6000 East\cell West\cell\row\pard\par}";
            var stream = new MemoryStream();
            var document = DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), LoadOptions.RtfDefault);
            if (author != null)
                document.Properties.BuiltIn[BuiltInDocumentProperty.Author] = author;
            document.Save(stream, options);
            return stream.ToArray();
        }

        [Fact]
        public void PdfAGetsItsOutputIntentAndMetadataEmbedsTheFontsAndIsNeverEncrypted()
        {
            var options = new PdfSaveOptions { Compliance = PdfCompliance.PDF_A3a };
            options.EncryptionDetails.UserPassword = "open";

            byte[] pdf = Save(options);

            string raw = Encoding.Latin1.GetString(pdf);
            Assert.Contains("/S /GTS_PDFA1", raw);
            Assert.Contains("/FontFile2", raw);
            using (var document = PdfDocument.Open(pdf))
            {
                Assert.True(document.TryGetXmpMetadata(out var xmp));
                Assert.Contains("<pdfaid:part>3</pdfaid:part>", Encoding.Latin1.GetString(xmp.GetXmlBytes().ToArray()));
                Assert.Contains("Quarterly report", document.GetPage(1).Text);
            }
        }

        [Fact]
        public void PdfAMetadataKeepsAnAuthorWithAnAmpersandAndAngleBrackets()
        {
            byte[] pdf = Save(new PdfSaveOptions { Compliance = PdfCompliance.PDF_A3a }, "Smith & Sons <Sales>");

            using (var document = PdfDocument.Open(pdf))
            {
                Assert.True(document.TryGetXmpMetadata(out var xmp));
                XDocument xml = XDocument.Parse(Encoding.Latin1.GetString(xmp.GetXmlBytes().ToArray()));
                XNamespace rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
                Assert.Equal("Smith & Sons <Sales>", xml.Descendants(rdf + "li").Single().Value);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task TextAfterATableWhoseLastRowHasNoCellsIsSaved()
        {
            var document = new DocumentCore();
            var section = new Section(document);
            document.Sections.Add(section);
            var table = new PrivovanSoft.Document.Tables.Table(document, 1, 1);
            table.Rows.Add(new PrivovanSoft.Document.Tables.TableRow(document));
            section.Blocks.Add(table);
            section.Blocks.Add(new Paragraph(document, "After the table"));
            var stream = new MemoryStream();

            var save = System.Threading.Tasks.Task.Run(() => document.Save(stream, new PdfSaveOptions()));
            Assert.Same(save, await System.Threading.Tasks.Task.WhenAny(save, System.Threading.Tasks.Task.Delay(30000)));
            await save;

            using (var pdf = PdfDocument.Open(stream.ToArray()))
                Assert.Contains("After the table", pdf.GetPage(1).Text);
        }
    }
}
