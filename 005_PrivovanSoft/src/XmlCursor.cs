using System;
using System.IO;
using System.Xml;

/// <summary>
/// XML reader with helpers to step to the next element inside a named parent, read a node's text as
/// a given type, and read an attribute. The external resolver is turned off at construction.
/// </summary>
internal sealed class XmlCursor : XmlTextReader
{
    public XmlCursor(Stream stream) : 
            base(stream)
    {
        // With no resolver, external DTDs and entities are not fetched.
        this.XmlResolver = null;
    }

    public bool ReadToElement(string name)
    {
        // Returns false at once when positioned on the named end tag or on an empty element of
        // that name, which lets a caller loop until the parent closes.
        if (this.IsElementEnd(name))
        {
            return false;
        }

        while (this.Read())
        {
            if (this.IsElementEnd(name))
            {
                return false;
            }

            if (this.NodeType == XmlNodeType.Element)
            {
                return true;
            }
        }

        return false;
    }

    public object ReadValue(Type type)
    {
        // Advances one node first, so the value comes from the next node, usually the text inside
        // the current element.
        this.Read();
        return System.Convert.ChangeType((object)this.Value, type);
    }

    public bool IsElementEnd(string name)
    {
        return this.Name == name && (this.NodeType == XmlNodeType.Element && this.IsEmptyElement || this.NodeType == XmlNodeType.EndElement);
    }

    public string ReadAttributeText(string name)
    {
        return sG.Z((XmlReader)this, name);
    }
}
