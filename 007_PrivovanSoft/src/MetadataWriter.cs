/*
 * Writes one list of named metadata entries in three forms: a structured stream built with
 * ContentWriter, an XML document, and a plain text form. Each method walks the nodes in order,
 * skips a full name it has already seen, and skips null alternate values. A value whose runtime
 * type's simple name equals a fixed string is cast to a string array and written item by item; any
 * other value is written through ToString. The structured and text forms apply the same string
 * replacement to values, while the XML form escapes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

internal static class MetadataWriter
{
    public static void WriteStructuredStream(Stream stream, ElementCollection3 nodes)
    {
        ContentWriter writer = new ContentWriter(stream, null);
        writer.WriteText(EmbeddedStrings.GetString(-1351789770));
        writer.WriteText(EmbeddedStrings.GetString(-1351757194));
        writer.WriteLine(false);
        writer.WriteBytes(new byte[] { 37, 206, 188, 225, 191, 166, 32 });
        writer.WriteLine(false);
        writer.WriteText(EmbeddedStrings.GetString(-1351789782));
        writer.WriteLine(false);
        writer.WriteNewLine();
        writer.WriteText(EmbeddedStrings.GetString(-1351789732));
        writer.BeginArray();

        // The name is recorded before the null check, so a first occurrence with a null value also
        // keeps later nodes with the same name out. List lookups make the check linear per node.
        List<string> written = new List<string>();
        foreach (KeyNode node in nodes)
        {
            if (written.Contains(node.GetFullName()))
                continue;
            written.Add(node.GetFullName());

            object value = node.GetAlternateValue();
            if (value == null)
                continue;

            writer.WriteNewLine();
            writer.WriteText(EmbeddedStrings.GetString(-1351789699));
            writer.WriteText(EmbeddedStrings.GetString(-1352013637) + node.GetFullName() + EmbeddedStrings.GetString(-1352013645));
            writer.WriteText(EmbeddedStrings.GetString(-1351789710));
            // Whenever the runtime type's simple name equals the embedded string, the value is
            // cast to string[].
            if (value.GetType().Name == EmbeddedStrings.GetString(-1351789717))
            {
                writer.BeginArray();
                foreach (string item in (string[])value)
                {
                    writer.WriteText(EmbeddedStrings.GetString(-1352013637));
                    // Text whose characters all fit in one byte is written directly; anything
                    // wider goes through the encoding codec. Array items on both paths are
                    // passed through the replacement, as single values are.
                    if (item.All(ch => ch < 256))
                        writer.WriteText(item.Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)));
                    else
                        writer.WriteTextEncoded(item.Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)), (ICodec)CMapType.t());
                    writer.WriteText(EmbeddedStrings.GetString(-1352013645));
                }
                writer.EndArray();
            }
            else
            {
                string text = value.ToString();
                writer.WriteText(EmbeddedStrings.GetString(-1352013637));
                if (text.All(ch => ch < 256))
                    writer.WriteText(text.Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)));
                else
                    writer.WriteTextEncoded(text.Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)), (ICodec)CMapType.t());
                writer.WriteText(EmbeddedStrings.GetString(-1352013645));
            }
            writer.WriteRaw();
        }

        // Closes the array opened before the loop, then writes the fixed trailer lines.
        writer.EndArray();
        writer.WriteText(EmbeddedStrings.GetString(-1351789670));
        writer.WriteLine(false);
        writer.WriteText(EmbeddedStrings.GetString(-1351764691));
        writer.WriteLine(false);
        writer.WriteText(EmbeddedStrings.GetString(-1351764634));
        writer.WriteLine(false);
        writer.WriteNewLine();
        writer.WriteText(EmbeddedStrings.GetString(-1351789679));
        writer.WriteRaw();
        writer.WriteLine(false);
        writer.WriteText(EmbeddedStrings.GetString(-1351760020));
    }

    /// <summary>
    /// Builds the same entries as XML text and parses it before saving, so the output is well
    /// formed or LoadXml throws. Names and values are appended with markup characters escaped.
    /// </summary>
    public static void WriteXmlMetadata(Stream stream, ElementCollection3 nodes)
    {
        StringBuilder xml = new StringBuilder();
        xml.Append(EmbeddedStrings.GetString(-1351789633));
        xml.Append(EmbeddedStrings.GetString(-1351789619));
        xml.Append(EmbeddedStrings.GetString(-1351790071));

        // Duplicates are tracked here in the same order as in WriteStructuredStream, so a null
        // first occurrence blocks later same-named nodes here too.
        List<string> written = new List<string>();
        foreach (KeyNode node in nodes)
        {
            if (written.Contains(node.GetFullName()))
                continue;
            written.Add(node.GetFullName());

            object value = node.GetAlternateValue();
            if (value == null)
                continue;

            xml.Append(EmbeddedStrings.GetString(-1351790024));
            // SecurityElement.Escape replaces the five XML markup characters, so names and values
            // cannot break the element structure that LoadXml checks.
            xml.Append(SecurityElement.Escape(node.GetFullName()));
            xml.Append(EmbeddedStrings.GetString(-1351948408));
            if (value.GetType().Name == EmbeddedStrings.GetString(-1351789717))
            {
                foreach (string item in (string[])value)
                {
                    xml.Append(EmbeddedStrings.GetString(-1351790044));
                    xml.Append(SecurityElement.Escape(item));
                    xml.Append(EmbeddedStrings.GetString(-1351789994));
                }
            }
            else
            {
                xml.Append(EmbeddedStrings.GetString(-1351790044));
                xml.Append(SecurityElement.Escape(value.ToString()));
                xml.Append(EmbeddedStrings.GetString(-1351789994));
            }
            xml.Append(EmbeddedStrings.GetString(-1351790007));
        }

        xml.Append(EmbeddedStrings.GetString(-1351789960));
        xml.Append(EmbeddedStrings.GetString(-1351789976));

        XmlDocument document = new XmlDocument();
        document.LoadXml(xml.ToString());
        document.Save(stream);
    }

    public static void WriteTextMetadata(Stream stream, ElementCollection3 nodes)
    {
        StringBuilder text = new StringBuilder(EmbeddedStrings.GetString(-1352019601));
        List<string> written = new List<string>();
        string separator = string.Empty;

        foreach (KeyNode node in nodes)
        {
            object value = node.GetAlternateValue();
            // Here the null check comes before the name is recorded, so a null-valued node does
            // not block a later same-named node that has a value, unlike the other two methods.
            if (value == null || written.Contains(node.GetFullName()))
                continue;
            written.Add(node.GetFullName());

            // The separator is empty before the first written entry and set afterwards, so
            // separators fall only between entries; array items use the same scheme with
            // itemSeparator.
            text.Append(separator);
            text.Append(EmbeddedStrings.GetString(-1352068081));
            text.Append(node.GetFullName());
            text.Append(EmbeddedStrings.GetString(-1351789926));
            if (value.GetType().Name == EmbeddedStrings.GetString(-1351789717))
            {
                text.Append(EmbeddedStrings.GetString(-1352013737));
                string itemSeparator = string.Empty;
                foreach (string item in (string[])value)
                {
                    text.Append(itemSeparator);
                    text.Append(EmbeddedStrings.GetString(-1352068081));
                    text.Append(item.Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)));
                    text.Append(EmbeddedStrings.GetString(-1352068081));
                    itemSeparator = EmbeddedStrings.GetString(-1352019671);
                }
                text.Append(EmbeddedStrings.GetString(-1352013745));
            }
            else
            {
                text.Append(EmbeddedStrings.GetString(-1352068081));
                text.Append(value.ToString().Replace(EmbeddedStrings.GetString(-1351913223), EmbeddedStrings.GetString(-1351971344)));
                text.Append(EmbeddedStrings.GetString(-1352068081));
            }
            separator = EmbeddedStrings.GetString(-1352019671);
        }

        text.Append(EmbeddedStrings.GetString(-1352019593));

        // The StreamWriter is flushed but not disposed, which leaves the caller's stream open. Its
        // default encoding is UTF-8 without a byte order mark.
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(text.ToString());
        writer.Flush();
    }
}
