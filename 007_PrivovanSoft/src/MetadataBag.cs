/*
 * Holds two mutable dictionaries, names keyed by SummaryKey and properties keyed by string, and
 * hands them out directly for callers to change. ToString writes a header, one line per name, a
 * separator line, and then one line per property with its value and runtime type name.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class MetadataBag
{
    private IDictionary<SummaryKey, string> names = new Dictionary<SummaryKey, string>();
    private IDictionary<string, object> properties = new Dictionary<string, object>();

    internal MetadataBag() { }

    public IDictionary<SummaryKey, string> GetNames() => names;
    public IDictionary<string, object> GetProperties() => properties;

    public override string ToString()
    {
        var builder = new StringBuilder(EmbeddedStrings.GetString(-1351978188));
        builder.AppendLine();
        foreach (var item in names)
        {
            builder.AppendFormat(EmbeddedStrings.GetString(-1351978147), item.Key, item.Value);
            builder.AppendLine();
        }

        builder.AppendLine(EmbeddedStrings.GetString(-1351978114));

        foreach (var property in properties)
        {
            // A null property value makes GetType throw, so ToString needs all property values to
            // be non-null.
            builder.AppendFormat(EmbeddedStrings.GetString(-1351978138), property.Key, property.Value, property.Value.GetType().Name);
            builder.AppendLine();
        }
        return builder.ToString();
    }
}
