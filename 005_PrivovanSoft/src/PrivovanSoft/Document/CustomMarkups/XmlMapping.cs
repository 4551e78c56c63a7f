using System.Text.RegularExpressions;
using System.Xml;

namespace PrivovanSoft.Document.CustomMarkups
{
    /// <summary>
    /// Binding of a content control to a node of a custom XML part (DOCX w:dataBinding): the
    /// part, the XPath of the node and the namespace prefixes the XPath uses
    /// ("xmlns:ns0='uri' xmlns:ns1='uri'").
    /// </summary>
    internal sealed class XmlMapping
    {
        private static readonly Regex PrefixRegex = new Regex(@"xmlns:(\w+)\s*=\s*['""]([^'""]*)['""]");

        public CustomXmlPart CustomXmlPart { get; set; }

        public string XPath { get; set; }

        public string PrefixMappings { get; set; }

        /// <summary>
        /// The text of the mapped node, or null when there is no part, no XPath or no such node.
        /// </summary>
        public string Evaluate()
        {
            if (this.CustomXmlPart == null || this.CustomXmlPart.Data == null || string.IsNullOrEmpty(this.XPath))
                return null;
            XmlDocument xml = new XmlDocument();
            using (var stream = new System.IO.MemoryStream(this.CustomXmlPart.Data))
                xml.Load(stream);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(xml.NameTable);
            if (!string.IsNullOrEmpty(this.PrefixMappings))
            {
                foreach (Match match in PrefixRegex.Matches(this.PrefixMappings))
                    namespaces.AddNamespace(match.Groups[1].Value, match.Groups[2].Value);
            }
            XmlNode node = xml.SelectSingleNode(this.XPath, namespaces);
            return node == null ? null : node.InnerText;
        }

        internal XmlMapping Clone()
        {
            return new XmlMapping { CustomXmlPart = this.CustomXmlPart, XPath = this.XPath, PrefixMappings = this.PrefixMappings };
        }
    }
}
