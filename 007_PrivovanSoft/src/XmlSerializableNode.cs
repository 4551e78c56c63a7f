/*
 * Abstract base for named nodes that serialise themselves to an ArchiveWriter, a Hashtable or an
 * XmlTextWriter. The name is fixed by the constructor and only read afterwards.
 */
using System.Collections;
using System.Xml;

internal abstract class XmlSerializableNode {
    private string name;

    public abstract void Apply(ArchiveWriter writer);

    public abstract System.Collections.Hashtable ToHashtable();

    public abstract void WriteXml(System.Xml.XmlTextWriter writer);

    public abstract void WriteEntry(System.Xml.XmlTextWriter writer, System.Collections.DictionaryEntry item);

    public abstract void WriteEntryWithContext(System.Xml.XmlTextWriter writer, System.Collections.DictionaryEntry item, System.Collections.Hashtable items);

    protected XmlSerializableNode(string name) : base() {
        this.name = name;
    }

    public string Name() {
        return name;
    }
}
