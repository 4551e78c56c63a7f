using System.Collections.ObjectModel;

/// <summary>
/// A collection of named text parts.
/// </summary>
internal sealed class TextPartCollection : Collection<NamedContainer>
{
    /// <summary>
    /// Returns a <see cref="String"/> that represents the current collection; actually just concatenates
    /// the items' labels.
    /// </summary>
    /// <returns>A <see cref="String"/> that represents the current collection.</returns>
    public override string ToString()
    {
        // Empty collection gives an empty string.
        var result = "";
        foreach (var item in this)
        {
            result += item.Label;
        }

        return result;
    }
}
