using System;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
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
        private const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        /// <summary>
        /// A package whose body holds the given markup (w, r and v prefixes declared) and, when
        /// chunkRtf is given, an RTF chunk kept in the package under the id rIdChunk.
        /// </summary>
        private static MemoryStream MakeDocx(string body, string chunkRtf = null)
        {
            var stream = new MemoryStream();
            using (Package package = Package.Open(stream, FileMode.Create))
            {
                PackagePart main = package.CreatePart(new Uri("/word/document.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml");
                package.CreateRelationship(main.Uri, TargetMode.Internal, R + "/officeDocument");
                if (chunkRtf != null)
                {
                    PackagePart chunk = package.CreatePart(new Uri("/word/chunk.rtf", UriKind.Relative), "application/rtf");
                    using (var writer = new StreamWriter(chunk.GetStream()))
                        writer.Write(chunkRtf);
                    main.CreateRelationship(chunk.Uri, TargetMode.Internal, R + "/aFChunk", "rIdChunk");
                }
                using (var writer = new StreamWriter(main.GetStream()))
                    writer.Write("<w:document xmlns:w=\"" + W.NamespaceName + "\" xmlns:r=\"" + R + "\" xmlns:v=\"urn:schemas-microsoft-com:vml\"><w:body>"
                        + body + "</w:body></w:document>");
            }
            stream.Position = 0;
            return stream;
        }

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
        public void ContinuousSectionStartIsWrittenToTheSavedDocx()
        {
            string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\pard First section.\par\sect\sectd\sbknone\pard Second section.\par}";
            var document = DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), LoadOptions.RtfDefault);
            Assert.Equal(SectionStart.Continuous, document.Sections.Last().PageSetup.SectionStart);

            XDocument saved = SaveDocx(document);

            // The last section's properties close the body.
            XElement sectPr = saved.Root.Element(W + "body").Elements(W + "sectPr").Single();
            Assert.Equal("continuous", (string)sectPr.Element(W + "type")?.Attribute(W + "val"));
        }

        [Fact]
        public void AltChunkThatDoesNotLoadLeavesTheRestOfTheDocumentLoading()
        {
            // An RTF chunk kept in the package, referred to at block level and inside a paragraph.
            MemoryStream docx = MakeDocx("<w:p><w:r><w:t>Quarterly report</w:t></w:r></w:p><w:altChunk r:id=\"rIdChunk\"/>"
                + "<w:p><w:altChunk r:id=\"rIdChunk\"/></w:p><w:sectPr/>", @"{\rtf1\ansi Linked text.\par}");

            DocumentCore document = DocumentCore.Load(docx, LoadOptions.DocxDefault);

            Assert.Contains("Quarterly report", document.Content.ToString());
        }

        [Fact]
        public void VmlShapeFlippedAlongXLoadsAsAHorizontalFlip()
        {
            MemoryStream docx = MakeDocx("<w:p><w:r><w:pict><v:shape style=\"width:100pt;height:50pt;flip:x\"/></w:pict></w:r></w:p>");

            DocumentCore document = DocumentCore.Load(docx, LoadOptions.DocxDefault);

            var shape = (PrivovanSoft.Document.Drawing.ShapeBase)document.GetChildElements(true, ElementType.Shape).Single();
            Assert.Equal(PrivovanSoft.Document.Drawing.FlipOrientation.Horizontal, shape.FlipOrientation);
        }
    }
}
