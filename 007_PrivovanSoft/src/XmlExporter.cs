/*
 * Writes a DocumentModel as XML into a stream. Save stores the model and options in fields, builds
 * a fresh XmlDocument with a root element and one child element per page, and ExportPage then
 * walks each page's items. Tables go to ExportTable, and runs of text from control nodes are
 * gathered into list elements built like tables. Every element name comes from ClientOptions, and
 * the helpers use the fields that Save sets, so they only work during a Save call.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

internal sealed class XmlExporter : IStreamSerializer
{
    protected DocumentModel source;
    protected ClientOptions options;
    protected XmlDocument document;
    protected XmlNode root;

    public XmlExporter()
        : base()
    {
    }

    public void  Save(DocumentModel model, Stream stream, FileHandler handler)
    {
        this.source = model;
        // The handler must really be a ClientOptions; any other FileHandler type throws
        // InvalidCastException here.
        this.options = (ClientOptions)handler;
        this.document = new XmlDocument();
        this.root = AppendElement(this.document, this.options.GetFirstOption());
        foreach (PathBuilder2 page in source.EnumerateAll().Z())
        {
            XmlNode pageNode = AppendElement(this.root, this.options.GetSecondOption());
            ExportPage(pageNode, page);
        }
        this.document.Save(stream);
        stream.Flush();
        // Rewinds the stream so the caller can read the XML back; this needs a seekable stream,
        // and setting Position on a stream that cannot seek throws NotSupportedException.
        stream.Position = 0L;
    }
    private void  ExportPage(XmlNode parent, PathBuilder2 page)
    {
        // Holds the list element for the current run of text rows; it is cleared whenever a table
        // appears, so text after a table starts a new list element.
        XmlNode listNode = null;
        foreach (RenderItem item in page.FindByKind(Array.Empty<NodeKind>()))
        {
            if ((object)item.Style() is SequenceNode)
            {
                listNode = null;
                ExportTable(parent, (object)item.Style() as SequenceNode);
            }
            // Skips controls with no owner and controls owned by a GroupNode2, the type
            // ExportTable iterates over as cells.
            if (this.options.GetSourcePath() && (object)item.Style() is ControlNode && item.Style().ParentOwner() != null && !((object)item.Style().ParentOwner() is GroupNode2))
            {
                StringBuilder text = new StringBuilder();
                foreach (NodeAxis node in ((object)item.Style() as ControlNode).Context2()) {  //convert to  string
                    // The same call is used for table cells, but here all four flags are false and
                    // there they are true.
                    text.Append(((TreeNode2)node).Range().onn(EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), false, false, false, false));
                }
                    text = CollapseWhitespace(text);  //cleare free spaces
                // Text that is empty after collapsing is dropped, and no list element is created
                // just for it.
                if (text.Length >= 1)
                {
                    if (listNode == null)
                    {
                        // Uses the same element names as tables, rows and cells, so a text list
                        // looks like a one-column table.
                        listNode = AppendElement(parent, this.options.GetThirdOption());
                    }
                    XmlNode rowNode = AppendElement(listNode, this.options.GetFourthOption());
                    AppendElement(rowNode, this.options.GetFifthOption()).InnerText = text.ToString();
                }
            }
        }
    }
    private void  ExportTable(XmlNode parent, SequenceNode table)
    {
        // An empty table writes nothing, but the caller has already cleared listNode.
        if (table.Items().Count <= 0)
        {
            return;
        }

        XmlNode tableNode = AppendElement(parent, this.options.GetThirdOption());
        if (this.options.GetStrict())
        {
            // The column count is the largest cell count of any row; rows with 2, 4 and 3 cells
            // give 4.
            int columnCount = table.Items()[0].Context2().Count;
            foreach (ContainerNode row in table.Items())
                {
                if (row.Context2().Count > columnCount)
                {
                    columnCount = row.Context2().Count;
                }
            }

            // The row and column attributes are written only in strict mode and only when some row
            // has a cell.
            if (columnCount > 0)
            {
                tableNode.Attributes.Append(MakeAttribute(EmbeddedStrings.GetString(-1352025279), table.Items().Count.ToString()));
                tableNode.Attributes.Append(MakeAttribute(EmbeddedStrings.GetString(-1352025270), columnCount.ToString()));
            }
        }
        foreach (ContainerNode row in table.Items()) {
            XmlNode rowNode = AppendElement(tableNode, this.options.GetFourthOption());
            // The loop variable's type casts each cell to GroupNode2, and any other node type
            // throws InvalidCastException.
            foreach (GroupNode2 cell in row.Context2()) {
                XmlNode cellNode = AppendElement(rowNode, this.options.GetFifthOption());
                    StringBuilder text = new StringBuilder(((TreeNode2)cell).Range().onn(EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352011435), true, true, true, true));
                    text = CollapseWhitespace(text);
                // An empty cell still gets its element, only without text, so later cells keep
                // their positions.
                if (text.Length > 0)
                {
                    cellNode.InnerText = text.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Changes the given builder in place and returns it. It trims whitespace at both ends, then
    /// shrinks each inner run of whitespace to the first character of that run: "  a \t b " becomes
    /// "a b", while "a\t b" becomes "a\tb".
    /// </summary>
    private StringBuilder CollapseWhitespace(StringBuilder text)
    {
        while (text.Length > 0 && char.IsWhiteSpace(text[0]))
        {
            text.Remove(0, 1);
        }

        while (text.Length > 0 && char.IsWhiteSpace(text[text.Length - 1]))
        {
            text.Remove(text.Length - 1, 1);
        }

        for (int index = 0; index < text.Length; index++)
        {
            if (index > 0 && char.IsWhiteSpace(text[index]) && char.IsWhiteSpace(text[index - 1]))
            {
                text.Remove(index, 1);
                // After a removal the next character has moved into this slot, so stepping back
                // makes the loop check the same slot again.
                index--;
            }
        }
        return text;
    }
    private XmlNode AppendElement(XmlNode parent, string name)
    {
        return AppendNode(parent, XmlNodeType.Element, name);
    }
    private XmlNode AppendNode(XmlNode parent, XmlNodeType type, string name)
    {
        // A null namespace URI puts every created element in no namespace.
        XmlNode node = this.document.CreateNode(type, name, null);
        parent.AppendChild(node);
        return node;
    }
    protected XmlAttribute MakeAttribute(string name, string value)
    {
        // The attribute is only created here; the caller must append it to an element's
        // Attributes.
        XmlAttribute attribute = this.document.CreateAttribute(name);
        attribute.Value = value;
        return attribute;
    }
}
