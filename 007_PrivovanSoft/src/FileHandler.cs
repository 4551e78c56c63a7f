/*
 * Abstract base for format handlers, with a factory that picks a concrete handler from a path's
 * extension. The extension is lower-cased invariantly and compared in turn against a fixed
 * sequence of embedded strings, and the first match wins. Some handler kinds accept either of two
 * extensions. The image cases build an ExportOptions2 and set its format before returning it. An
 * unmatched extension falls through to the ConfigEntry handler. Subclasses supply format info and
 * a format name. The base only stores a source path, which CreateForPath does not set.
 */
using System;
using System.Text;
using System.IO;

internal abstract class FileHandler
{
    string sourcePath;

    protected FileHandler()
    {
    }

    internal static FileHandler CreateForPath(string path)
    {
        // Path.GetExtension returns null for a null path, so a null path throws here. A path
        // without an extension yields an empty string, which goes through the same comparisons as
        // any other extension.
        string extension = Path.GetExtension(path).ToLowerInvariant();

        if (extension == EmbeddedStrings.GetString(-1352083281))
            return CreateVectorHandler();
        if (extension == EmbeddedStrings.GetString(-1352084519))
            return CreateRasterHandler();
        if (extension == EmbeddedStrings.GetString(-1352084013))
            return CreateTextHandler();
        if (extension == EmbeddedStrings.GetString(-1352089571))
            return CreateMetafileHandler();
        if (extension == EmbeddedStrings.GetString(-1352079793)
            || extension == EmbeddedStrings.GetString(-1352079806))
            return CreateBitmapHandler();
        // Each image branch creates its own ExportOptions2 and sets a different HZ format instead
        // of calling CreateImageHandler. The first two image branches each map two extensions to
        // one format.
        if (extension == EmbeddedStrings.GetString(-1352083429)
            || extension == EmbeddedStrings.GetString(-1352083393))
        {
            var options = new ExportOptions2();
            options.Format(HZ.Tiff);
            return options;
        }
        if (extension == EmbeddedStrings.GetString(-1352080556)
            || extension == EmbeddedStrings.GetString(-1352080608))
        {
            var options = new ExportOptions2();
            options.Format(HZ.Jpeg);
            return options;
        }
        if (extension == EmbeddedStrings.GetString(-1352074007))
        {
            var options = new ExportOptions2();
            options.Format(HZ.Bmp);
            return options;
        }
        if (extension == EmbeddedStrings.GetString(-1352083671))
        {
            var options = new ExportOptions2();
            options.Format(HZ.Png);
            return options;
        }
        if (extension == EmbeddedStrings.GetString(-1352080373))
        {
            var options = new ExportOptions2();
            options.Format(HZ.Gif);
            return options;
        }
        return CreateFallbackHandler();
    }

    internal abstract IStreamSerializer GetFormatInfo();

    public abstract string GetFormatName();

    /// <summary>
    /// Stays null until SetSourcePath is called, because neither the constructor nor the factory
    /// assigns it.
    /// </summary>
    internal string GetSourcePath()
    {
        return sourcePath;
    }

    internal void SetSourcePath(string sourcePath)
    {
        this.sourcePath = sourcePath;
    }

    public static ConfigEntry CreateFallbackHandler()
    {
        return new ConfigEntry();
    }

    public static TextEncodingOptions CreateRasterHandler()
    {
        return new TextEncodingOptions();
    }

    public static TextFileOptions CreateVectorHandler()
    {
        return new TextFileOptions();
    }

    public static ClientOptions CreateMetafileHandler()
    {
        return new ClientOptions();
    }

    public static bZ CreateBitmapHandler()
    {
        return new bZ();
    }

    public static SizingPolicy CreateSpecialHandler()
    {
        return new SizingPolicy();
    }

    public static PdfSaveOptions CreateTextHandler()
    {
        return new PdfSaveOptions();
    }

    public static ExportOptions2 CreateImageHandler()
    {
        return new ExportOptions2();
    }
}
