/*
 * Holds an optional output format and an array of dimensions. ForFileName derives new options for
 * a file: dimensions are carried over, an explicit format wins, and otherwise the format is chosen
 * from the file's lower-cased extension.
 */
using System;
using System.IO;

internal sealed class OutputOptions
{
    private OutputFormat? format;
    private int[] dimensions;

    public OutputFormat? GetFormat() => format;
    public void SetFormat(OutputFormat? value) => format = value;

    public int[] GetDimensions() => dimensions;
    public void SetDimensions(int[] value) => dimensions = value;

    internal static OutputOptions ForFileName(OutputOptions options, string fileName)
    {
        var result = new OutputOptions();
        result.SetDimensions(options?.GetDimensions());
        // Null options and a null format both fall back to the extension; null options also give
        // null dimensions.
        if (options == null || options.GetFormat() == null)
        {
            // Lower-casing makes the extension match case-insensitive. An extension that matches
            // none of the four cases leaves the format null.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();

            if (extension == EmbeddedStrings.GetString(-1351975564))
            {
                result.SetFormat(new OutputFormat?(OutputFormat.Comma));
            }
            else if (extension == EmbeddedStrings.GetString(-1351983290))
            {
                result.SetFormat(new OutputFormat?(OutputFormat.Preserve));
            }
            else if (extension == EmbeddedStrings.GetString(-1351983238))
            {
                result.SetFormat(new OutputFormat?(OutputFormat.Semicolon));
            }
            else if (extension == EmbeddedStrings.GetString(-1351983250))
            {
                result.SetFormat(new OutputFormat?(OutputFormat.Tab));
            }
            else
            {
                result.SetFormat(new OutputFormat?());
            }
        }
        else
        {
            result.SetFormat(options.GetFormat());
        }

        return result;
    }
}
