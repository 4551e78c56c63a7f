/*
 * Creates record handlers by scanning the assembly for RecordData subtypes whose RecordAttribute
 * matches a record type, and supplies a Windows-1252 encoding and a short text describing a byte
 * array.
 */
using System;
using System.Text;

internal sealed class RecordFactory
{
    public RecordFactory()
    {

    }
    public static RecordData FindHandler(RecordType recordType)
    {
        // Every call scans all types anew; the first match in GetTypes order wins, and null is
        // returned when none matches.
        Type[] types = typeof(RecordFactory).Assembly.GetTypes();
        foreach (Type type in types)
        {
            if (typeof(RecordData).IsAssignableFrom(type))
            {
                RecordAttribute customAttribute = Attribute.GetCustomAttribute(type, typeof(RecordAttribute)) as RecordAttribute;
                if (customAttribute != null && customAttribute.y == recordType)
                {
                    // Activator needs a parameterless constructor on the matching type.
                    return Activator.CreateInstance(type) as RecordData;
                }
            }
        }
        return null;
    }
    public static Encoding GetWindows1252()
    {
        return Encoding.GetEncoding(1252);
    }
    public static string DescribeBytes(byte[] bytes)
    {
        if (bytes == null)
        {
            // Null input gets its own fixed text instead of a length.
            return EmbeddedStrings.GetString(-1352035380);
        }
        return EmbeddedStrings.GetString(-1351971817) + bytes.Length + EmbeddedStrings.GetString(-1352013745);
    }
}
