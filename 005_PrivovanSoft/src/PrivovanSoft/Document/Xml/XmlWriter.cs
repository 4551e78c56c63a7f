/*
 * Exports a document as XML shaped like a spreadsheet: one root node, one node per paginated page,
 * and table, row and cell nodes inside each page. All node names come from the NodeLevel1 to
 * NodeLevel5 settings of XmlSaveOptions. SaveDocument stores the document, the options and a new
 * XmlDocument in fields that the helper methods share, so it must run before any of them. Tables
 * are written row by row. When the option is on, standalone paragraphs become single-cell rows.
 * Cell text is trimmed and its whitespace collapsed before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace PrivovanSoft.Document.Xml
{
    internal class XmlWriter : IDocumentWriter
    {
        protected DocumentCore _document;
        protected XmlSaveOptions _options;
        protected XmlDocument _xmlDoc;
        protected XmlNode _xmlBody;
        #region IDocumentWriter Members
        public XmlWriter() { }

        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            _document = document;
            _options = (XmlSaveOptions)options;
            _xmlDoc = new XmlDocument();

            // Passing the XmlDocument itself as parent makes this node the document root.
            _xmlBody = CreateNode(_xmlDoc, _options.NodeLevel1);
            foreach (DocumentPage page in _document.GetPaginator().Pages)
            {
                XmlNode xml = CreateNode(_xmlBody, _options.NodeLevel2);
                CreatePageNodes(xml, page);
            }
            _xmlDoc.Save(stream);
            stream.Flush();
            // Rewinding requires a seekable stream; afterwards the XML can be read from its start.
            stream.Position = 0;
        }

        private void CreatePageNodes(XmlNode xmlPage, DocumentPage page)
        {
            XmlNode xmlTable = null;

            foreach (ElementFrame frame in page.GetElementFrames(Array.Empty<ElementType>()))
            {
                if (frame.Element is Tables.Table)
                {
                    // A table ends the current run of paragraph rows, so paragraphs after it go
                    // into a new table node.
                    xmlTable = null;
                    CreateTable(xmlPage, frame.Element as Tables.Table);
                }
                // Paragraphs inside table cells are skipped because CreateTable already writes
                // their text; paragraphs without a parent are ignored.
                if (_options.ConvertNonTabularDataToSpreadsheet && frame.Element is Paragraph && frame.Element.Parent != null && !(frame.Element.Parent is Tables.TableCell))
                {
                    StringBuilder value = new StringBuilder();
                    foreach (Inline item in (frame.Element as Paragraph).Inlines)
                    {
                        value.Append(item.Content.GetText(true));
                    }
                    value = TruncateSpacesToSignificant(value);
                    // Blank paragraphs produce no row. The shared table node is created on the
                    // first nonblank paragraph, and each paragraph becomes a row with one cell.
                    if (value.Length >= 1)
                    {
                        if (xmlTable == null)
                        {
                            xmlTable = CreateNode(xmlPage, _options.NodeLevel3);
                        }
                        XmlNode xmlRow = CreateNode(xmlTable, _options.NodeLevel4);
                        CreateNode(xmlRow, _options.NodeLevel5).InnerText = value.ToString();
                    }
                }
            }
        }

        private void CreateTable(XmlNode xmlPage, Tables.Table table)
        {
            if (table.Rows.Count <= 0)
                return;
            StringBuilder rowValue;
            XmlNode xmlTable = CreateNode(xmlPage, _options.NodeLevel3);

            #region set rowSpanAttribute and colSpanAttribute of table
            if (_options.UseRowColSpan)
            {
                // colSpan is the largest cell count of any row. For example, rows with 2, 3 and 1
                // cells give rowSpan 3 and colSpan 3.
                int maxColumnsCount = table.Rows[0].Cells.Count;
                foreach (Tables.TableRow spanRow in table.Rows)
                {
                    if (spanRow.Cells.Count > maxColumnsCount)
                        maxColumnsCount = spanRow.Cells.Count;
                }
                if (maxColumnsCount > 0)
                {
                    xmlTable.Attributes.Append(NewXmlAttribute("rowSpan", table.Rows.Count.ToString()));
                    xmlTable.Attributes.Append(NewXmlAttribute("colSpan", maxColumnsCount.ToString()));
                }
            }
            #endregion

            foreach (Tables.TableRow row in table.Rows)
            {
                XmlNode xmlRow = CreateNode(xmlTable, _options.NodeLevel4);
                foreach (Tables.TableCell cell in row.Cells)
                {
                    // A cell node is written even when its text is empty, so cells keep their
                    // positions within the row.
                    XmlNode xmlCell = CreateNode(xmlRow, _options.NodeLevel5);
                    rowValue = new StringBuilder(cell.Content.GetText(true, true, true));
                    rowValue = TruncateSpacesToSignificant(rowValue);
                    if (rowValue.Length > 0)
                    {
                        xmlCell.InnerText = rowValue.ToString();
                    }
                }
            }
        }

        #region methods
        /// <summary>
        /// Edits the builder in place and returns the same instance. After trimming, each run of
        /// whitespace keeps only its first character: "  a \t b " becomes "a b", with the tab and
        /// the second space removed.
        /// </summary>
        private StringBuilder TruncateSpacesToSignificant(StringBuilder value)
        {
            while (value.Length > 0 && char.IsWhiteSpace(value[0]))
            {
                value.Remove(0, 1);
            }
            while (value.Length > 0 && char.IsWhiteSpace(value[value.Length - 1]))
            {
                value.Remove(value.Length - 1, 1);
            }
            for (int i = 0; i < value.Length; i++)
            {
                if (i > 0 && char.IsWhiteSpace(value[i]) && char.IsWhiteSpace(value[i - 1]))
                {
                    value.Remove(i, 1);
                    // Stepping back makes the character that moved into position i get checked
                    // against the same predecessor.
                    i--;
                }
            }
            return value;
        }
        private XmlNode CreateNode(XmlNode parent, string nodeName)
        {
            return CreateNode(parent, XmlNodeType.Element, nodeName);
        }
        private XmlNode CreateNode(XmlNode parent, XmlNodeType nodeType, string nodeName)
        {
            // The null namespace URI creates the element without a namespace.
            XmlNode xmlNode = _xmlDoc.CreateNode(nodeType, nodeName, null);
            parent.AppendChild(xmlNode);
            return xmlNode;
        }
        /// <summary>
        /// Uses _xmlDoc as the owner document, so it works only after SaveDocument has created it.
        /// </summary>
        protected XmlAttribute NewXmlAttribute(string name, string value)
        {
            var attr = _xmlDoc.CreateAttribute(name);
            attr.Value = value;
            return attr;
        }
        #endregion
        #endregion

    }
}
