/*
 * Looks up fixed property descriptors in a static table of eleven ResourceEntry values that the
 * static constructor builds once. FindProperty matches name, group string and flag together, while
 * FindPropertyByKey matches the SummaryKey alone. Both scan in table order and return the first
 * hit, or null when nothing matches.
 */
using System;
using System.Collections.Generic;

internal static class DocumentProperties
{
    /// <summary>
    /// Backed by an array, so the list has a fixed size and Add or Remove on it would throw
    /// NotSupportedException.
    /// </summary>
    static IList<ResourceEntry> properties;

    static DocumentProperties()
    {
        // The first four entries share one group string, the next four a second and the last three
        // a third. Only the last three carry false. Each SummaryKey appears once, so lookup by key
        // finds at most one entry.
        properties = new ResourceEntry[]
        {
            new ResourceEntry(EmbeddedStrings.GetString(-1352025646), EmbeddedStrings.GetString(-1351945610), true, SummaryKey.Title),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909518), EmbeddedStrings.GetString(-1351945610), true, SummaryKey.Author),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909568), EmbeddedStrings.GetString(-1351945610), true, SummaryKey.Subject),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909425), EmbeddedStrings.GetString(-1351945610), true, SummaryKey.Comments),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909412), EmbeddedStrings.GetString(-1351910178), true, SummaryKey.Category),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909402), EmbeddedStrings.GetString(-1351910178), true, SummaryKey.Status),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909446), EmbeddedStrings.GetString(-1351910178), true, SummaryKey.Keywords),
            new ResourceEntry(EmbeddedStrings.GetString(-1351909379), EmbeddedStrings.GetString(-1351910178), true, SummaryKey.LastSavedBy),
            new ResourceEntry(EmbeddedStrings.GetString(-1351921908), EmbeddedStrings.GetString(-1351909616), false, SummaryKey.Manager),
            new ResourceEntry(EmbeddedStrings.GetString(-1351921858), EmbeddedStrings.GetString(-1351909616), false, SummaryKey.Company),
            new ResourceEntry(EmbeddedStrings.GetString(-1351921872), EmbeddedStrings.GetString(-1351909616), false, SummaryKey.HyperlinkBase)
        };
    }

    public static ResourceEntry FindProperty(string name, string group, bool required)
    {
        foreach (var entry in properties) {
            if (!entry.GetEntryName().Equals(name) || !entry.GetEntryValue().Equals(group))
                continue;
            // An entry that matches name and group but not the flag is skipped, and the scan goes
            // on.
            if (entry.IsRequired().Equals(required))
                return entry;
        }
        return null;
    }

    public static ResourceEntry FindPropertyByKey(SummaryKey key)
    {
        foreach (var entry in properties) {
            // The key is boxed here, so Equals compares the enum by value.
            if (entry.GetEntryKind().Equals((object)key))
                return entry;
        }
        return null;
    }
}
