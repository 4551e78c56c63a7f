/*
 * Serves fonts stored as manifest resources of the executing assembly. LoadResources takes each
 * resource name that starts with a fixed prefix and turns it into a font path. It registers that
 * path in customProperties unless it equals the default font name. OpenStream maps a font path
 * back to a resource name and opens that resource stream. The two name conversions must therefore
 * stay inverse to each other, or a registered font will not open.
 */
using System.IO;
using System.Reflection;

/// <summary>
///     Provides access to the fonts embedded in the assembly.
/// </summary>
internal sealed class EmbeddedResourceLoader : DeferredTask
{
    public EmbeddedResourceLoader(XmlSerializableNode context)
        : base(context)
    {
        this.Initialize();
    }

    /// <summary>
    ///     Registers the fonts embedded in the assembly.
    /// </summary>
    protected override void LoadResources()
    {
        string[] resourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
        foreach (string filepath in resourceNames)
        {
            if (filepath.StartsWith(EmbeddedStrings.GetString(-1351978050)))
            {
                string font = ResourceNameToFontPath(filepath);
                if (font != FontNames.Default())
                {
                    customProperties.Add(font, null);
                }
            }
        }
    }

    public override Stream OpenStream(string fontName)
    {
        string filepath = FontPathToResourceName(fontName);
        return Assembly.GetExecutingAssembly().GetManifestResourceStream(filepath);
    }

    private static string ResourceNameToFontPath(string filepath)
    {
        var result = new System.Text.StringBuilder();
        int i;

        string[] filepathParts = filepath.Split(new char[] { '.' });
        // Each segment from index 4 to the second-to-last gets one separator in front, and the
        // last segment gets another. A name needs at least five segments, or the final index is
        // out of range.
        for (i = 4; i < filepathParts.Length - 1; ++i) {
            result.Append(EmbeddedStrings.GetString(-1352030071) + filepathParts[i]);
        }
        result.Append(EmbeddedStrings.GetString(-1352013666) + filepathParts[i]);

        // '!' marks a dot that belonged to the file name itself, as FontPathToResourceName writes
        // it.
        result.Replace('!', '.');
        result.Replace(EmbeddedStrings.GetString(-1351978029), EmbeddedStrings.GetString(-1351978039));
        return result.ToString();
    }

    private static string FontPathToResourceName(string filepath)
    {
        filepath = filepath.Replace(EmbeddedStrings.GetString(-1351978039), EmbeddedStrings.GetString(-1351978029));
        char[] chs = filepath.ToCharArray();
        int num = 0;
        // Scans back only within the last path segment and turns its second dot from the end into
        // '!'. For example, 'Bold.Italic.ttf' becomes 'Bold!Italic.ttf', and the extension dot
        // stays a separator.
        for (int i = chs.Length - 1; i >= 0 && chs[i] != '/'; i--)
        {
            if (chs[i] == '.')
            {
                num++;
                if (num == 2)
                {
                    chs[i] = '!';
                    break;
                }
            }
        }
        filepath = new string(chs).Replace('/', '.');
        return EmbeddedStrings.GetString(-1351978050) + filepath;
    }

    protected override Stream OpenNamedStream(string qcq, string rcq)
    {
        throw new System.NotSupportedException();
    }

    protected override void Finish()
    {
    }
}
