/*
 * Finds the fonts available to the program. It picks a set of font directories for the running OS
 * and reads every font in them once. When certain families are missing, it adds fonts from
 * compressed embedded resources. The directories are chosen in the static constructor, while the
 * font list is built lazily on the first GetFonts call and then shared by all callers. On systems
 * other than Linux and macOS, the single directory is an environment variable combined with a
 * subpath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using PrivovanSoft.Common;

internal static class FontSources
{
    private static readonly string[] linuxFontDirectories;
    private static readonly string[] macFontDirectories;
    private static readonly Lazy<IReadOnlyList<FontReader>> fonts;
    private static readonly IEnumerable<string> fontPaths;

    static FontSources()
    {
        linuxFontDirectories = new string[]
        {
            EmbeddedStrings.GetString(-1351906912),
            EmbeddedStrings.GetString(-1351906872),
            EmbeddedStrings.GetString(-1351906840),
            EmbeddedStrings.GetString(-1351907318),
            EmbeddedStrings.GetString(-1351907282)
        };
        macFontDirectories = new string[]
        {
            EmbeddedStrings.GetString(-1351907254),
            EmbeddedStrings.GetString(-1351907217),
            EmbeddedStrings.GetString(-1351907175)
        };
        // ExecutionAndPublication runs CreateFontList at most once, even when several threads call
        // GetFonts at the same time; an exception it throws is cached and rethrown on later calls.
        fonts = new Lazy<IReadOnlyList<FontReader>>(CreateFontList, LazyThreadSafetyMode.ExecutionAndPublication);
        // Linux is checked before macOS. Although fonts is created above, fontPaths is set before
        // CreateFontList can run, because the list is lazy. If the environment variable is unset,
        // Path.Combine receives null and throws, which fails type initialization.
        fontPaths = IsLinux()
            ? linuxFontDirectories
            : IsMacOs()
                ? macFontDirectories
                : new string[] { Path.Combine(Environment.GetEnvironmentVariable(EmbeddedStrings.GetString(-1351907200)), EmbeddedStrings.GetString(-1351907151)) };
    }

    public static IReadOnlyList<FontReader> GetFonts()
    {
        return fonts.Value;
    }

    public static bool IsLinux()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }

    public static bool IsMacOs()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    }

    public static IEnumerable<string> GetFontPaths()
    {
        return fontPaths;
    }

    private static IReadOnlyList<FontReader> CreateFontList()
    {
        // Each directory is passed to FontReader.EnumerateFontsInFile, and the results are
        // flattened into one list.
        List<FontReader> fontList = new List<FontReader>(GetFontPaths().SelectMany(path => LoadFonts(path)));
        // If no loaded font has this family name (compared case-insensitively), the embedded
        // regular face is added and marked with SetSymbolFont(true).
        if (!fontList.Any(IsRegularFace))
        {
            // The stream getter is passed as a delegate rather than as an already opened stream.
            FontReader regular = FontReader.Load(GetRegularStream, null, false);
            regular.SetSymbolFont(true);
            fontList.Add(regular);
        }
        // A missing second family adds four embedded faces at once, from GetBoldStream,
        // GetItalicStream, GetBoldItalicStream and GetSymbolStream, each marked the same way.
        if (!fontList.Any(IsBoldFace))
        {
            FontReader font = FontReader.Load(GetBoldStream, null, false);
            font.SetSymbolFont(true);
            fontList.Add(font);
            font = FontReader.Load(GetItalicStream, null, false);
            font.SetSymbolFont(true);
            fontList.Add(font);
            font = FontReader.Load(GetBoldItalicStream, null, false);
            font.SetSymbolFont(true);
            fontList.Add(font);
            font = FontReader.Load(GetSymbolStream, null, false);
            font.SetSymbolFont(true);
            fontList.Add(font);
        }
        return fontList.AsReadOnly();
    }

    private static IEnumerable<FontReader> LoadFonts(string path)
    {
        return FontReader.EnumerateFontsInFile(path, true);
    }

    private static bool IsRegularFace(FontReader font)
    {
        return string.Equals(font.FamilyName, EmbeddedStrings.GetString(-1351905927), StringComparison.OrdinalIgnoreCase);
    }

    private static Stream GetRegularStream()
    {
        return ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351906992));
    }

    private static bool IsBoldFace(FontReader font)
    {
        return string.Equals(font.FamilyName, EmbeddedStrings.GetString(-1351907007), StringComparison.OrdinalIgnoreCase);
    }

    private static Stream GetBoldStream()
    {
        return ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351906955));
    }

    private static Stream GetItalicStream()
    {
        return ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351906972));
    }

    private static Stream GetBoldItalicStream()
    {
        return ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351906928));
    }

    private static Stream GetSymbolStream()
    {
        return ResourceUtils.ReadCompressedResource(EmbeddedStrings.GetString(-1351906890));
    }
}
