using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using Xunit;

namespace Enterprise.Tests.Document
{
    /// <summary>
    /// RTF read through DocumentCore.Load with RtfLoadOptions, as a program opens an .rtf file.
    /// </summary>
    public class RtfFaultTests
    {
        private static DocumentCore LoadRtf(string rtf)
        {
            return DocumentCore.Load(new MemoryStream(Encoding.ASCII.GetBytes(rtf)), new RtfLoadOptions());
        }

        private static string Text(DocumentCore document)
        {
            return string.Concat(document.GetChildElements(true, ElementType.Run).Cast<Run>().Select(r => r.Text));
        }

        [Fact]
        public void UprGroupLoadsTheUnicodePartAndNotTheAnsiPart()
        {
            var document = LoadRtf(@"{\rtf1\ansi Before {\upr{Caf? ansi}{\*\ud{Caf\u233? unicode}}} after\par}");

            string text = Text(document);
            Assert.Contains("Caf\u00E9 unicode", text);
            Assert.DoesNotContain("ansi", text);
        }
    }
}
