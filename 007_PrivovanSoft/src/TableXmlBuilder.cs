/*
 * Builds an XML document from the tables found on a range of PDF pages and writes it to a stream.
 * The constructor creates the root element. For licence states other than full, or limited with a
 * server, cloud, site or enterprise kind, it also stores a message that WriteTable adds as a final
 * group. WriteTable adds one level-2 element for each page that has tables, then a level-3 element
 * per table, a level-4 element per row and a level-5 element per cell. The element names come from
 * the options.
 */
using System.IO;
using System.Linq;
using System.Xml;

internal sealed class TableXmlBuilder
{
    private Document4 _pdfDocument;
    private XmlDocument _document;
    private XmlNode _tableNode;
    private PrivovanSoft.PdfFocus.CXmlOptions _options;
    private string[] _errorMessage;

    public TableXmlBuilder(Document4 pdfDocument, PrivovanSoft.PdfFocus.CXmlOptions options, LicenseValidator.LicenseState state, LicenseValidator.LicenseKind kind)
    {
        _pdfDocument = pdfDocument;
        _document = new XmlDocument();
        _options = options;
        // The root is created once, and every page group is added under it.
        _tableNode = CreateElement(_document, _options.NodeLevel1);

        // An expired state gets its own message, and every other state that reaches here gets the
        // trial message.
        if (state != LicenseValidator.LicenseState.Full
            && !(state == LicenseValidator.LicenseState.Limited
                 && (kind == LicenseValidator.LicenseKind.Server || kind == LicenseValidator.LicenseKind.Cloud || kind == LicenseValidator.LicenseKind.Site || kind == LicenseValidator.LicenseKind.Enterprise)))
            if (state == LicenseValidator.LicenseState.Expired)
                _errorMessage = PrivovanSoft.PdfFocus.GetLicenseMessage(state);
            else
                _errorMessage = PrivovanSoft.PdfFocus.GetLicenseMessage(LicenseValidator.LicenseState.Trial);
    }

    public void WriteTable(Stream docxStream, int fromPage, int toPage)
    {
        // fromPage is 1-based and toPage is inclusive, so pages 2 to 3 read indexes 1 and 2.
        for (var index = fromPage - 1; index < toPage; index++)
        {
            XmlNode tableLevel2 = null;
            // Tables are taken in the reverse of the layout's order.
            var tables = _pdfDocument.GetPageCollection()[index].GetLayout().GetTables().Reverse().ToList();
            // A page without tables gets no level-2 element.
            if (tables.Count() > 0)
                tableLevel2 = CreateElement(_tableNode, _options.NodeLevel2);

            foreach (var table in tables)
            {
                // The widest row sets the size of rowSpans.
                var maxColumns = 0;
                foreach (var row in table.GetRows())
                {
                    if (row.GetItems().Count > maxColumns)
                        maxColumns = row.GetItems().Count;
                }

                var tableLevel3 = CreateElement(tableLevel2, _options.NodeLevel3);

                if (_options.UseRowColSpan)
                {
                    tableLevel3.Attributes.Append(CreateAttribute(EmbeddedStrings.GetString(-1352025279), table.GetRows().Count.ToString()));
                    tableLevel3.Attributes.Append(CreateAttribute(EmbeddedStrings.GetString(-1352025270), maxColumns.ToString()));
                }

                // rowSpans[c] counts how many more rows column c is covered by a cell spanning
                // from above; those positions are skipped.
                int[] rowSpans = new int[maxColumns];
                for (int row = 0; row < table.GetRows().Count; row++)
                {
                    XmlNode tableLevel4 = CreateElement(tableLevel3, _options.NodeLevel4);

                    for (int column = 0; column < table.GetRows()[row].GetItems().Count; column++)
                    {
                        // A cell in column 1 with GetIndex 3 sets rowSpans[1] to 2, so column 1 is
                        // skipped in the next two rows.
                        if (rowSpans[column] > 0)
                        {
                            rowSpans[column]--;
                            continue;
                        }

                        var cell = table.GetRows()[row].GetItems()[column];
                        XmlNode tableLevel5 = CreateElement(tableLevel4, _options.NodeLevel5);

                        // Row spans are tracked only when UseRowColSpan is on; otherwise every
                        // cell gets its own element.
                        if (cell.GetIndex() > 1 && _options.UseRowColSpan)
                        {
                            rowSpans[column] = cell.GetIndex() - 1;
                            tableLevel5.Attributes.Append(CreateAttribute(EmbeddedStrings.GetString(-1352030828), cell.GetIndex().ToString()));
                        }

                        if (cell.GetDepth() > 1)
                        {
                            if (_options.UseRowColSpan)
                            {
                                // Skips the columns the merged cell covers; for example, GetDepth
                                // 3 moves the column index on by 2.
                                column += cell.GetDepth() - 1;
                                tableLevel5.Attributes.Append(CreateAttribute(EmbeddedStrings.GetString(-1352030855), cell.GetDepth().ToString()));
                            }
                            else
                            {
                                // With spans off, the loop pads with empty level-5 elements, so
                                // GetDepth 3 adds two of them and the row keeps one element per
                                // covered column.
                                for (var indexInternal = cell.GetDepth(); indexInternal > 1; indexInternal--)
                                    CreateElement(tableLevel4, _options.NodeLevel5);
                            }
                        }

                        if (cell.GetSource() != null)
                        {
                            // Tabs and newlines become spaces, and text that is only whitespace
                            // leaves the element empty.
                            var text = cell.GetSource().ToString().Replace(EmbeddedStrings.GetString(-1352007764), EmbeddedStrings.GetString(-1352011435)).Replace('\t', ' ').Replace('\n', ' ');
                            if (text.Trim().Length > 0)
                                tableLevel5.InnerText = text.Trim();
                        }
                    }
                }
            }
        }

        // The licence message is appended after every page, as the last group.
        if (_errorMessage != null)
            AppendFooter(_errorMessage);

        // With CheckCharacters off, the writer does not check for characters that are invalid in
        // XML.
        var docBody = new XmlWriterSettings() { Indent = true, CheckCharacters = false };

        using (var writer = XmlWriter.Create(docxStream, docBody))
            _document.WriteContentTo(writer);
    }

    public void AppendFooter(string[] errorMessage)
    {
        var tableLevel2 = CreateElement(_tableNode, _options.NodeLevel2);

        // Adds one level-5 element for each message entry except the last.
        for (var index = 0; index < errorMessage.Length - 1; index++)
        {
            var tableLevel5 = CreateElement(tableLevel2, _options.NodeLevel5);
            tableLevel5.InnerText += errorMessage[index];
        }

        _tableNode.AppendChild(tableLevel2);
    }

    protected XmlAttribute CreateAttribute(string attributeName, string attributeValue)
    {
        var result = _document.CreateAttribute(attributeName);
        result.Value = attributeValue;
        return result;
    }

    protected XmlNode CreateElement(XmlNode parent, string name)
    {
        return CreateNode(parent, XmlNodeType.Element, name);
    }

    /// <summary>
    /// Creates the node in the shared document with no namespace and attaches it to its parent, so
    /// every node the helpers create is already in the tree.
    /// </summary>
    protected XmlNode CreateNode(XmlNode parent, XmlNodeType type, string name)
    {
        var result = _document.CreateNode(type, name, null);
        parent.AppendChild(result);
        return result;
    }
}
