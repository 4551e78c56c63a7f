/*
 * Keeps an ordered list of entries, each with a name, value, label and optional hint, plus a
 * name-to-position table. It reads and writes them as an XML part inside an archive, with
 * NormalizePath locating the part. Disabled entries stay in memory but are skipped by Save,
 * GetValues and FindValue.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal sealed class RelationshipMap : ICollection, IEnumerable
{
    /// <summary>
    /// Entries in insertion order. The index table maps each name to its position in this list.
    /// </summary>
    private ArrayList items;

    private Hashtable index;

    /// <summary>
    /// Per-instance generator for the random names made by AddEntry.
    /// </summary>
    private Random random = new Random();
    public RelationshipMap()
    {
        items = new ArrayList();
        index = new Hashtable();
    }

    public void Load(string path, ArchiveWriter archive)
    {
        string partName = NormalizePath(path);
        // A missing part is not an error: the map simply stays as it was.
        if (!archive.customProperties.ContainsKey(partName))
        {
            return;
        }
        using (XmlTextReader xmlTextReader = new XmlTextReader(archive.OpenStream(partName)))
        {
            // With no resolver set, the reader does not fetch external DTDs or entities.
            xmlTextReader.XmlResolver = null;
            while (DataConvert.SkipToElement(xmlTextReader, EmbeddedStrings.GetString(-1351981957)))
            {
                string text = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351982035));
                string text2 = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351982046));
                string text3 = DataConvert.GetRequiredAttribute(xmlTextReader, EmbeddedStrings.GetString(-1351981993));
                string attribute = xmlTextReader.GetAttribute(EmbeddedStrings.GetString(-1351982006));
                // Arguments are name, value (the third attribute read), label (the second) and
                // hint. Save writes each field back under the same attribute name.
                TextEntry entry = new TextEntry(text, text3, text2, attribute);
                // If two entries share a name, both stay in items, and index points to the later
                // one.
                AddItem(entry);
            }
        }
    }

    public void Save(string path, ArchiveWriter archive)
    {
        string partName = NormalizePath(path);
        // UTF-8 without a byte-order mark.
        using (XmlTextWriter xmlTextWriter = new XmlTextWriter(archive.CreateStream(partName, EmbeddedStrings.GetString(-1351981978)), new UTF8Encoding(encoderShouldEmitUTF8Identifier: false)))
        {
            xmlTextWriter.WriteStartDocument(standalone: true);
            xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351981911));
            xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1352029224), EmbeddedStrings.GetString(-1351944613));
            foreach (TextEntry item in this)
            {
                // Disabled entries are left out of the saved part, and a null hint writes no
                // attribute.
                if (item.IsEnabled)
                {
                    xmlTextWriter.WriteStartElement(EmbeddedStrings.GetString(-1351981957));
                    xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351982035), item.Name);
                    xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351981993), item.Value);
                    xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351982046), item.Label);
                    if (item.Hint != null)
                    {
                        xmlTextWriter.WriteAttributeString(EmbeddedStrings.GetString(-1351982006), item.Hint);
                    }
                    xmlTextWriter.WriteEndElement();
                }
            }
            xmlTextWriter.WriteEndElement();
        }
    }

    public static string NormalizePath(string path)
    {
        // An empty path maps to a fixed part name. Otherwise backslashes in the directory become
        // '/', and the file name is placed between fixed text.
        if (path.Length <= 0)
        {
            return EmbeddedStrings.GetString(-1351981867);
        }
        return Path.GetDirectoryName(path).Replace('\\', '/') + EmbeddedStrings.GetString(-1351981888) + Path.GetFileName(path) + EmbeddedStrings.GetString(-1351981838);
    }

    public string AddEntry(string value, string label, string hint)
    {
        string text = null;
        int i = 0;
        // Tries up to 1000 random names made of a fixed prefix plus a number from 0 to 999999. The
        // first unused name is added and returned, and 1000 collisions throw ConfigException.
        for (; i < 1000; i++)
        {
            text = EmbeddedStrings.GetString(-1351981850) + this.random.Next(1000000);
            if (index[text] == null)
            {
                AddItem(new TextEntry(text, value, label, hint));
                break;
            }
        }
        if (i == 1000)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351981284));
        }
        return text;
    }

    /// <summary>
    /// Matching entries stay in the list and in the name index; only Save, GetValues and FindValue
    /// skip them.
    /// </summary>
    public void Deactivate(string value)
    {
        foreach (TextEntry item in this)
        {
            if (item.Value == value)
            {
                item.IsEnabled = false;
            }
        }
    }

    public ArrayList GetValues(string value)
    {
        ArrayList arrayList = new ArrayList();
        foreach (TextEntry item in this)
        {
            if (item.IsEnabled && item.Value == value)
            {
                arrayList.Add(item.Label);
            }
        }
        return arrayList;
    }

    public string FindValue(string value)
    {
        foreach (TextEntry item in this)
        {
            if (item.IsEnabled && item.Value == value)
            {
                // The first enabled match in insertion order wins.
                return item.Label;
            }
        }
        return null;
    }

    /// <summary>
    /// For an unknown name the Hashtable returns null, and unboxing that to int throws
    /// NullReferenceException.
    /// </summary>
    public TextEntry this[string name] => (TextEntry)items[(int)index[name]];

    public int CountByKey(string value)
    {
        int count = 0;
        foreach (object item in this)
        {
            // Disabled entries are counted too, unlike in GetValues.
            if (((TextEntry)item).Value == value)
            {
                count++;
            }
        }
        return count;
    }

    public int Count => items.Count;

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    private void AddItem(TextEntry entry)
    {
        // ArrayList.Add returns the new position, which becomes the name's index entry.
        index[entry.Name] = items.Add(entry);
    }

    public void CopyTo(Array array, int arrayIndex)
    {
        // Copying and synchronization members are not supported and throw NotSupportedException.
        throw new NotSupportedException();
    }

    public object SyncRoot => throw new NotSupportedException();

    public bool IsSynchronized => throw new NotSupportedException();
}
