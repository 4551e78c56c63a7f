/*
 * Exposes a DocumentModel tree through the XPathNavigator API so XPath queries can walk it. A
 * position is the current node plus attributeIndex, which is -1 when the navigator sits on the
 * node itself and otherwise indexes that node's attribute collection. Attribute moves change only
 * the index, and node moves change currentNode. Names and fixed empty strings are returned through
 * a NameAtomizer that clones share with their source. Namespaces, prefixes, base URI and xml:lang
 * are reported as empty, and every namespace move returns false.
 */
using System;
using System.Xml;
using System.Xml.XPath;

internal sealed partial class MarkupNavigator : XPathNavigator
{
    /// <summary>
    /// Replaced in both constructors; MoveTo compares this reference to decide whether two
    /// navigators share a document.
    /// </summary>
    private DocumentModel document = new DocumentModel();

    /// <summary>
    /// Each navigator built from a document starts with its own table and Clone passes it on, so
    /// atomized names from clones compare by reference.
    /// </summary>
    private NameAtomizer nameTable = new NameAtomizer();

    internal MarkupNavigator(DocumentModel doc, MarkupNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042743629));
        }
        // The node must belong to doc, or an ArgumentException is thrown before any state is set.
        if (node.GetOwnerDocument() != doc)
        {
            throw new ArgumentException(DocumentModel.ForeignNodeMessage);
        }
        this.Trace(null);
        // document is set before Reset because Reset reads the document node from it. Reset also
        // sets attributeIndex to -1, and only then does the position move to node.
        this.document = doc;
        this.Reset();
        this.currentNode = node;
    }

    private MarkupNavigator(MarkupNavigator nav)
    {
        if (nav == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042743642));
        }
        this.Trace(null);
        // Clones share the document and name table but copy the position fields, so later moves on
        // either navigator leave the other where it was.
        this.document = nav.document;
        this.currentNode = nav.currentNode;
        this.attributeIndex = nav.attributeIndex;
        this.nameTable = nav.nameTable;
    }

    public override string BaseURI
    {
        get
        {
            this.Trace(StringResources.Get(-1042312671));
            return this.nameTable.Atomize(string.Empty);
        }
    }

    public override bool HasAttributes
    {
        get
        {
            this.Trace(StringResources.Get(-1042312671) + (this.currentNode.GetAttributes().Count > 0));
            // Reports on the current node even while positioned on one of its attributes.
            return this.currentNode.GetAttributes().Count > 0;
        }
    }

    public override bool HasChildren
    {
        get
        {
            this.Trace(StringResources.Get(-1042312671) + (this.currentNode.GetChildNodes().Count > 0));
            // Checks currentNode, so while on an attribute it answers for the owning element.
            return this.currentNode.GetChildNodes().Count > 0;
        }
    }

    public override bool IsEmptyElement
    {
        get
        {
            this.Trace(StringResources.Get(-1042312671) + !this.HasChildren);
            // It only negates HasChildren, so this is true for any node kind without child nodes,
            // text and comment nodes included.
            return !this.HasChildren;
        }
    }

    public override string LocalName
    {
        get
        {
            // While on an attribute the attribute's name is returned, otherwise the node's. Both
            // pass through the name table, so equal names yield one shared string instance.
            if (this.attributeIndex != -1)
            {
                this.Trace(StringResources.Get(-1042743635) + this.currentNode.GetAttributes()[this.attributeIndex].GetName());
                return this.nameTable.Atomize(this.currentNode.GetAttributes()[this.attributeIndex].GetName());
            }
            this.Trace(StringResources.Get(-1042743664) + this.currentNode.GetName());
            return this.nameTable.Atomize(this.currentNode.GetName());
        }
    }

    /// <summary>
    /// The attribute name when positioned on an attribute, otherwise the node name.
    /// </summary>
    public override string Name
    {
        get
        {
            if (this.attributeIndex != -1)
            {
                // No prefixes exist here, so an attribute's qualified name is its local name.
                return this.LocalName;
            }
            this.Trace(StringResources.Get(-1042312671) + this.currentNode.GetName());
            return this.nameTable.Atomize(this.currentNode.GetName());
        }
    }

    public override string NamespaceURI
    {
        get
        {
            this.Trace(StringResources.Get(-1042312671));
            return this.nameTable.Atomize(string.Empty);
        }
    }

    public override XmlNameTable NameTable
    {
        get
        {
            this.Trace(null);
            return this.nameTable;
        }
    }

    public override XPathNodeType NodeType
    {
        get
        {
            // Only element nodes can sit on an attribute, so attributeIndex is consulted for
            // Element alone; any other MarkupNodeKind throws NotImplementedException naming the
            // kind.
            MarkupNodeKind kind = this.currentNode.GetNodeKind();
            switch (kind)
            {
                case MarkupNodeKind.Comment:
                    this.Trace(StringResources.Get(-1042312671) + XPathNodeType.Comment);
                    return XPathNodeType.Comment;
                case MarkupNodeKind.Document:
                    this.Trace(StringResources.Get(-1042312671) + XPathNodeType.Root);
                    return XPathNodeType.Root;
                case MarkupNodeKind.Text:
                    this.Trace(StringResources.Get(-1042312671) + XPathNodeType.Text);
                    return XPathNodeType.Text;
                case MarkupNodeKind.Element:
                    if (this.attributeIndex != -1)
                    {
                        this.Trace(StringResources.Get(-1042312671) + XPathNodeType.Attribute);
                        return XPathNodeType.Attribute;
                    }
                    this.Trace(StringResources.Get(-1042312671) + XPathNodeType.Element);
                    return XPathNodeType.Element;
            }
            throw new NotImplementedException(StringResources.Get(-1042743676) + this.currentNode.GetNodeKind().ToString());
        }
    }

    public override string Prefix
    {
        get
        {
            this.Trace(null);
            return this.nameTable.Atomize(string.Empty);
        }
    }

    public override string Value
    {
        get
        {
            this.Trace(StringResources.Get(-1042747049) + this.currentNode.GetNodeKind().ToString());
            // Text and comment nodes return their own text, and the document node returns an empty
            // string.
            MarkupNodeKind kind = this.currentNode.GetNodeKind();
            switch (kind)
            {
                case MarkupNodeKind.Comment:
                    this.Trace(StringResources.Get(-1042312671) + ((MarkupComment)this.currentNode).GetCommentText());
                    return ((MarkupComment)this.currentNode).GetCommentText();
                case MarkupNodeKind.Document:
                    this.Trace(StringResources.Get(-1042312671));
                    return string.Empty;
                case MarkupNodeKind.Text:
                    this.Trace(StringResources.Get(-1042312671) + ((MarkupText)this.currentNode).GetText());
                    return ((MarkupText)this.currentNode).GetText();
                case MarkupNodeKind.Element:
                    if (this.attributeIndex != -1)
                    {
                        this.Trace(StringResources.Get(-1042312671) + this.currentNode.GetAttributes()[this.attributeIndex].GetValue());
                        return this.currentNode.GetAttributes()[this.attributeIndex].GetValue();
                    }
                    // An element that has no attribute selected gives its inner text, with no
                    // trace written.
                    return this.currentNode.GetInnerText();
                default:
                    throw new NotImplementedException(StringResources.Get(-1042743676) + this.currentNode.GetNodeKind().ToString());
            }
        }
    }

    public override string XmlLang
    {
        get
        {
            this.Trace(null);
            return this.nameTable.Atomize(string.Empty);
        }
    }

    public override XPathNavigator Clone()
    {
        this.Trace(null);
        return new MarkupNavigator(this);
    }

    public override string GetAttribute(string name, string namespaceURI)
    {
        this.Trace(StringResources.Get(-1042747043) + name + StringResources.Get(-1042747062) + namespaceURI);
        // namespaceURI is ignored, and the name goes through the collection's name indexer, which
        // lowercases it; a missing attribute gives null.
        MarkupAttribute attribute = this.currentNode.GetAttributes()[name];
        if (attribute == null)
        {
            this.Trace(StringResources.Get(-1042747100));
            return null;
        }
        this.Trace(StringResources.Get(-1042312671) + attribute.GetValue());
        return attribute.GetValue();
    }

    public override string GetNamespace(string name)
    {
        this.Trace(StringResources.Get(-1042747096) + name);
        return string.Empty;
    }

    /// <summary>
    /// Compares the current node and the attribute index, so two navigators on different
    /// attributes of one element count as different positions.
    /// </summary>
    public override bool IsSamePosition(XPathNavigator other)
    {
        MarkupNavigator navigator = other as MarkupNavigator;
        if (navigator == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        // The trace shows only the node comparison, but the result also requires equal attribute
        // indexes.
        this.Trace(StringResources.Get(-1042312671) + (navigator.currentNode == this.currentNode));
        return navigator.currentNode == this.currentNode && navigator.attributeIndex == this.attributeIndex;
    }

    public override bool MoveTo(XPathNavigator other)
    {
        MarkupNavigator navigator = other as MarkupNavigator;
        if (navigator == null)
        {
            this.Trace(StringResources.Get(-1042747135));
            return false;
        }
        this.Trace(StringResources.Get(-1042746928) + navigator.GetHashCode().ToString() + StringResources.Get(-1042746930) + navigator.currentNode.GetName() + StringResources.Get(-1042746955) + navigator.attributeIndex.ToString());
        // Succeeds only for another MarkupNavigator over the same DocumentModel instance, and then
        // copies both the node and the attribute index. Otherwise this navigator keeps its
        // position.
        if (navigator.document == this.document)
        {
            this.currentNode = navigator.currentNode;
            this.attributeIndex = navigator.attributeIndex;
            this.Trace(StringResources.Get(-1042746952));
            return true;
        }
        this.Trace(StringResources.Get(-1042746964));
        return false;
    }

    public override bool MoveToAttribute(string localName, string namespaceURI)
    {
        this.Trace(StringResources.Get(-1042747043) + localName + StringResources.Get(-1042747062) + namespaceURI);
        // IndexOfName lowercases localName and takes the first match; namespaceURI is ignored, and
        // a miss leaves the position as it was.
        int num = this.currentNode.GetAttributes().IndexOfName(localName);
        if (num == -1)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.attributeIndex = num;
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToFirst()
    {
        // A node whose GetParent() is null cannot move. Otherwise it lands on the parent's first
        // child, which may be the current node itself.
        if (this.currentNode.GetParent() == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        if (this.currentNode.GetParent().GetFirstChild() == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.currentNode = this.currentNode.GetParent().GetFirstChild();
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToFirstAttribute()
    {
        if (!this.HasAttributes)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        // Index 0 is selected only after HasAttributes has confirmed at least one attribute
        // exists.
        this.attributeIndex = 0;
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToFirstChild()
    {
        if (!this.currentNode.HasChildNodes())
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        // Takes the first entry of GetChildNodes() once HasChildNodes() confirms there is one.
        this.currentNode = this.currentNode.GetChildNodes()[0];
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
    {
        this.Trace(null);
        return false;
    }

    public override bool MoveToId(string id)
    {
        this.Trace(StringResources.Get(-1042746981) + id);
        // The id is looked up across the whole document, independent of the current position; a
        // miss leaves the position unchanged.
        MarkupNode node = this.document.GetElementById(id);
        if (node == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.currentNode = node;
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToNamespace(string name)
    {
        this.Trace(StringResources.Get(-1042747096) + name);
        return false;
    }

    public override bool MoveToNext()
    {
        if (this.currentNode.GetNextSibling() == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        // Before the move, these two traces dump the attributes of the current node and of its
        // next sibling, read with GetAttributes(false).
        this.Trace(StringResources.Get(-1042747007) + this.currentNode.GetAttributes(false).ToText());
        this.Trace(StringResources.Get(-1042747273) + this.currentNode.GetNextSibling().GetAttributes(false).ToText());
        this.currentNode = this.currentNode.GetNextSibling();
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToNextAttribute()
    {
        this.Trace(null);
        // Compares against the last valid index. With 3 attributes, index 1 moves to 2 and index 2
        // returns false; with 2 attributes, -1 moves to 0; with none, -1 >= -1 returns false.
        if (this.attributeIndex >= this.currentNode.GetAttributes().Count - 1)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.attributeIndex++;
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
    {
        this.Trace(null);
        return false;
    }

    /// <summary>
    /// Moving up from an attribute goes to the owning element and clears attributeIndex.
    /// </summary>
    public override bool MoveToParent()
    {
        if (this.attributeIndex != -1)
        {
            this.attributeIndex = -1;
            this.Trace(StringResources.Get(-1042746952));
            return true;
        }
        // From a node itself, the move fails when GetParent() is null, leaving the navigator where
        // it is.
        if (this.currentNode.GetParent() == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.currentNode = this.currentNode.GetParent();
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override bool MoveToPrevious()
    {
        // Mirrors MoveToNext in the opposite direction, without the attribute traces.
        if (this.currentNode.GetPreviousSibling() == null)
        {
            this.Trace(StringResources.Get(-1042747108));
            return false;
        }
        this.currentNode = this.currentNode.GetPreviousSibling();
        this.Trace(StringResources.Get(-1042746952));
        return true;
    }

    public override void MoveToRoot()
    {
        // Jumps to the document node taken from the DocumentModel, whatever the current node is.
        this.currentNode = this.document.GetDocumentNode();
        this.Trace(null);
    }

    /// <summary>
    /// Places the navigator on the document node with no attribute selected; the first constructor
    /// relies on it for attributeIndex = -1.
    /// </summary>
    private void Reset()
    {
        this.Trace(null);
        this.currentNode = this.document.GetDocumentNode();
        this.attributeIndex = -1;
    }
}
