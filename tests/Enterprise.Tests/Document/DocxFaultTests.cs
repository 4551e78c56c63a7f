using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using LoadOptions = PrivovanSoft.Document.LoadOptions;
using SaveOptions = PrivovanSoft.Document.SaveOptions;
using PrivovanSoft.Document;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// DOCX saving and loading through DocumentCore. Saved documents are checked in their
    /// word/document.xml, since the trial notice that the save adds does not load back.
    /// </summary>
    public class DocxFaultTests
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        private static XDocument SaveDocx(DocumentCore document)
        {
            var stream = new MemoryStream();
            document.Save(stream, SaveOptions.DocxDefault);
            stream.Position = 0;
            using (var package = new ZipArchive(stream, ZipArchiveMode.Read))
            using (var part = package.GetEntry("word/document.xml").Open())
                return XDocument.Load(part);
        }

        [Fact]
        public void ContinuousSectionStartSurvivesDocxSaveAndLoad()
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\pard First section.\par\sect\sectd\sbknone\pard Second section.\par}";
            var document = DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), LoadOptions.RtfDefault);
            Assert.Equal(SectionStart.Continuous, document.Sections.Last().PageSetup.SectionStart);

            XDocument saved = SaveDocx(document);

            // The last section's properties close the body.
            XElement sectPr = saved.Root.Element(W + "body").Elements(W + "sectPr").Single();
            Assert.Equal("continuous", (string)sectPr.Element(W + "type")?.Attribute(W + "val"));
        }
    }
}
