/*
 * Exports a paginated document as an XML tree of five nested element levels whose names come from
 * the save options. WriteDocument builds the root and adds one page node per page, then walks each
 * page's element frames. Tables become a group of row and cell elements, and, when the option is
 * on, paragraphs outside tables become single-cell rows. All text is trimmed and its whitespace
 * runs collapsed before it is stored. The document, options and XmlDocument live in fields shared
 * by the helpers, so WriteDocument must set them before any helper runs.
 */
using System;
using System.IO;
using System.Xml;
using PrivovanSoft.Document;
using Tables = PrivovanSoft.Document.Tables;

internal sealed class DocumentXmlWriter : RtfWriterBase
{
    protected DocumentCore document;

    protected XmlSaveOptions saveOptions;

    protected XmlDocument xmlDocument;

    protected XmlNode rootNode;

    public void WriteDocument(DocumentCore core, Stream stream, SaveOptions options)
    {
        document = core;
        // The options must be XmlSaveOptions, or this cast throws InvalidCastException.
        saveOptions = (XmlSaveOptions)options;
        xmlDocument = new XmlDocument();

        rootNode = AppendElement(xmlDocument, saveOptions.NodeLevel1);

        foreach (DocumentPage page in document.GetPaginator().Pages)
        {
            XmlNode pageNode = AppendElement(rootNode, saveOptions.NodeLevel2);
            WritePage(pageNode, page);
        }

        xmlDocument.Save(stream);
        stream.Flush();
        // Rewinds the stream after saving so the caller can read the XML from the start, which
        // needs a seekable stream.
        stream.Position = 0L;
    }

    private void WritePage(XmlNode parentNode, DocumentPage page)
    {
        // Holds the current level-3 group for paragraph rows. A table resets it, so paragraph,
        // paragraph, table, paragraph gives two paragraph groups around the table group.
        XmlNode xmlNode2 = null;

        foreach (ElementFrame frame in page.GetElementFrames())
        {
            if (frame.Element is Tables.Table)
            {
                xmlNode2 = null;
                WriteTable(parentNode, frame.Element as Tables.Table);
            }

            // Only paragraphs that have a parent which is not a table cell qualify, because cell
            // text is already written by WriteTable.
            if (saveOptions.ConvertNonTabularDataToSpreadsheet && frame.Element is Paragraph && frame.Element.Parent != null &&
                !(frame.Element.Parent is Tables.TableCell))
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                foreach (Inline inline in ((Paragraph)frame.Element).Inlines)
                {
                    AppendInlineText(inline, stringBuilder);
                }

                stringBuilder = NormalizeWhitespace(stringBuilder);
                // Paragraphs that are blank after normalizing add no row, and they open no group
                // either.
                if (stringBuilder.Length >= 1)
                {
                    if (xmlNode2 is null)
                    {
                        xmlNode2 = AppendElement(parentNode, saveOptions.NodeLevel3);
                    }

                    XmlNode rowNode = AppendElement(xmlNode2, saveOptions.NodeLevel4);
                    AppendElement(rowNode, saveOptions.NodeLevel5).InnerText = stringBuilder.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Uses the same four string arguments as cell text, but passes false for all four flags where
    /// WriteTable passes true.
    /// </summary>
    void AppendInlineText(Inline inline, System.Text.StringBuilder stringBuilder)
    {
        stringBuilder.Append(inline.Content.GetText(StringTable.Get(-1806754316), StringTable.Get(-1806754316), StringTable.Get(-1806754316), StringTable.Get(-1806754316), false, false, false, false));
    }

    private void WriteTable(XmlNode parentNode, Tables.Table table)
    {
        // A table with no rows writes nothing, not even its group element.
        if (table.Rows.Count > 0)
        {
            XmlNode xmlNode = AppendElement(parentNode, saveOptions.NodeLevel3);
            int num;
            if (saveOptions.UseRowColSpan)
            {
                // Finds the widest row. Rows of 2, 3 and 1 cells give num = 3, which goes into the
                // second attribute beside the row count 3.
                num = table.Rows[0].Cells.Count;
                foreach (Tables.TableRow row in table.Rows)
                {
                    if (row.Cells.Count > num)
                    {
                        num = row.Cells.Count;
                    }
                }

                if (num > 0)
                {
                    xmlNode.Attributes.Append(CreateAttribute(StringTable.Get(-1806739465), table.Rows.Count.ToString()));
                    xmlNode.Attributes.Append(CreateAttribute(StringTable.Get(-1806739582), num.ToString()));
                }
            }

            foreach (Tables.TableRow tableRow in table.Rows)
            {
                XmlNode xmlNode2 = AppendElement(xmlNode, saveOptions.NodeLevel4);
                foreach (Tables.TableCell cell in tableRow.Cells)
                {
                    XmlNode xmlNode3 = AppendElement(xmlNode2, saveOptions.NodeLevel5);
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(cell.Content.GetText(StringTable.Get(-1806754316), StringTable.Get(-1806754316), StringTable.Get(-1806754316), StringTable.Get(-1806754316), true, true, true, true));

                    stringBuilder = NormalizeWhitespace(stringBuilder);
                    // An empty cell still gets its cell element, but with no text, so column
                    // positions stay aligned.
                    if (stringBuilder.Length > 0)
                    {
                        xmlNode3.InnerText = stringBuilder.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Edits the builder in place and returns it: it trims both ends, then keeps only the first
    /// character of each whitespace run.
    /// </summary>
    private System.Text.StringBuilder NormalizeWhitespace(System.Text.StringBuilder stringBuilder)
    {
        while (stringBuilder.Length > 0 && char.IsWhiteSpace(stringBuilder[0]))
        {
            stringBuilder.Remove(0, 1);
        }

        while (stringBuilder.Length > 0 && char.IsWhiteSpace(stringBuilder[stringBuilder.Length - 1]))
        {
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
        }

        for (int i = 0; i < stringBuilder.Length; i++)
        {
            // For example, "a \t b": at i = 2 the tab follows a space and is removed, i steps
            // back, and the next pass removes the second space, which leaves "a b".
            if (i > 0 && char.IsWhiteSpace(stringBuilder[i]) && char.IsWhiteSpace(stringBuilder[i - 1]))
            {
                stringBuilder.Remove(i, 1);
                i--;
            }
        }

        return stringBuilder;
    }

    private XmlNode AppendElement(XmlNode parentNode, string name)
    {
        return AppendNode(parentNode, XmlNodeType.Element, name);
    }

    private XmlNode AppendNode(XmlNode parentNode, XmlNodeType nodeType, string name)
    {
        // A null namespace URI creates the element with no namespace.
        XmlNode node = xmlDocument.CreateNode(nodeType, name, null);
        parentNode.AppendChild(node);
        return node;
    }

    protected XmlAttribute CreateAttribute(string name, string value)
    {
        XmlAttribute attribute = xmlDocument.CreateAttribute(name);
        attribute.Value = value;
        return attribute;
    }
}
