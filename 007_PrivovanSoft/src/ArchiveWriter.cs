/*
 * Base class for writers that put named streams and XML parts into an archive. Derived classes
 * supply OpenStream, OpenNamedStream and Finish, while CreateStream records every named stream it
 * opens. Close(true), which Dispose also calls, checks those records before calling Finish.
 * CreateXmlWriter serializes a node, then its hashtable entries, then the shared customProperties
 * into a stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal abstract class ArchiveWriter : IDisposable
{
    /// <summary>
    /// Extra entries that every CreateXmlWriter call on this instance writes after the node's own
    /// entries.
    /// </summary>
    public Hashtable customProperties = new Hashtable();
    public abstract Stream OpenStream(string name);
    protected abstract Stream OpenNamedStream(string name, string location);
    protected abstract void Finish();
    private List<StreamEntry> entries = new List<StreamEntry>();

    protected ArchiveWriter()
    {
    }
    public Stream CreateStream(string name, string location)
    {
        var stream = OpenNamedStream(name, location);
        entries.Add(new StreamEntry()
        {
            Stream = stream,
            Name = name,
            Location = location
        });
        return stream;
    }
    public void Dispose()
    {
        Close(true);
    }
    public void Close(bool disposing)
    {
        // The check runs only when disposing and DataConvert.IsRuntimeTypeAvailable() is false.
        // Any recorded stream that still reports CanWrite counts as uncommitted, and the throw
        // skips Finish.
        if (disposing && !DataConvert.IsRuntimeTypeAvailable())
        {
            var builder = new StringBuilder();
            foreach (var entry in entries)
            {
                if (entry.Stream.CanWrite)
                {
                    builder.Append("stream used by " + entry.Name + " on entry " + entry.Location);
                }
            }
            if (builder.Length > 0)
            {
                throw new ConfigException("The following streams have not been properly committed or discarded: " + builder.ToString() + " run PartManager.SavePatAsXml to see part content.");
            }
        }
        Finish();
    }
    protected XmlTextWriter CreateXmlWriter(XmlSerializableNode node, Stream stream)
    {
        //XmlTextWriter的第二个参数用来为「文件内容」指定编码方式，这与xml标签里的字段一致
        var entries = node.ToHashtable();
        //指定文件内容编码方式为UTF-8
        var writer = new XmlTextWriter(stream, new UTF8Encoding(false));
        // Passing true writes standalone="yes" in the declaration, and the UTF8Encoding(false)
        // above writes no byte order mark.
        writer.WriteStartDocument(true);
        node.WriteXml(writer);
        foreach (DictionaryEntry item in entries)
        {
            node.WriteEntry(writer, item);
        }
        foreach (DictionaryEntry entry in customProperties)
        {
            node.WriteEntryWithContext(writer, entry, entries);
        }
        // Closes the innermost element still open after the node and entry writes.
        writer.WriteEndElement();
        writer.Flush();
        // The writer is returned still open over the stream, so the caller is left to close it.
        return writer;
    }

    private struct StreamEntry
    {
        public Stream Stream;
        public string Name;
        public string Location;
    }
}
