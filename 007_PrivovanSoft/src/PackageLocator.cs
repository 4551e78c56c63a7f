/*
 * Collects font faces into family groups, either from the installed font sources or from a file or
 * directory the caller names, and flattens those groups into per-face lists. Four lazily built
 * caches hold the installed-font results. Each link cache reads its matching entry cache, so
 * touching the links also builds the entries. The Find methods skip the caches and regroup on
 * every call, and every returned collection is a read-only list wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static partial class PackageLocator
{
    /// <summary>
    /// Built once on first read; the true flag makes Lazy run the factory under a lock, so
    /// concurrent first readers share one result.
    /// </summary>
    private static readonly Lazy<ICollection<FontMatch2>> primaryEntries = new Lazy<ICollection<FontMatch2>>(() => GroupByName(), true);

    private static readonly Lazy<ICollection<FontMatch2>> secondaryEntries = new Lazy<ICollection<FontMatch2>>(() => GroupByHash(), true);

    private static readonly Lazy<ICollection<FontMatch>> primaryLinks = new Lazy<ICollection<FontMatch>>(() => primaryEntries.Value.SelectMany(T => T.GetFaceInfos()).ToList().AsReadOnly(), true);

    private static readonly Lazy<ICollection<FontMatch>> secondaryLinks = new Lazy<ICollection<FontMatch>>(() => secondaryEntries.Value.SelectMany(T => T.GetFaceInfos()).ToList().AsReadOnly(), true);

    private static ICollection<FontMatch2> GroupByHash()
    {
        List<FontMatch2> list = new List<FontMatch2>();
        // Faces are keyed by the hash of their lowercased family name, so "Arial" and "ARIAL" land
        // in one group. The group takes its first face's family name, even when it holds a single
        // face.
        foreach (IGrouping<int, FontFace> grouping in BuildEntries().GroupBy(T => T.GetFamilyName().ToLowerInvariant().GetHashCode()))
        {
            list.Add(new FontMatch2(grouping.First().GetFamilyName(), grouping.ToArray()));
        }
        return list.AsReadOnly();
    }

    private static ICollection<FontMatch2> GroupByName()
    {
        List<FontMatch2> list = new List<FontMatch2>();
        using IEnumerator<IGrouping<string, FontFace>> enumerator = FontSources.GetFonts().Select(T => new FontFace(T))
                    .GroupBy(T => T.GetFamilyName().ToLowerInvariant())
                    .GetEnumerator();
        while (enumerator.MoveNext())
        {
            FontFace[] array = enumerator.Current.ToArray();
            // A lone face is labelled by its QsFgu() value, while a group of several takes the
            // first face's family name; the key ignores case through ToLowerInvariant.
            list.Add(new FontMatch2((array.Length == 1) ? array[0].QsFgu() : array[0].GetFamilyName(), array));
        }
        return list.AsReadOnly();
    }

    private static ICollection<FontMatch2> GroupPaths(IEnumerable<string> paths)
    {
        List<FontMatch2> list = new List<FontMatch2>();
        using IEnumerator<IGrouping<string, FontFace>> enumerator = paths.SelectMany(T => FontReader.EnumerateFontsInFile(T, false).Select(F => new FontFace(F))
                    .GroupBy(F => F.GetFamilyName().ToLowerInvariant()))
                    .GetEnumerator();
        // Grouping happens inside SelectMany one file at a time, so the same family found in two
        // paths yields two separate entries rather than one merged group.
        while (enumerator.MoveNext())
        {
            FontFace[] array = enumerator.Current.ToArray();
            list.Add(new FontMatch2((array.Length == 1) ? array[0].QsFgu() : array[0].GetFamilyName(), array));
        }
        return list.AsReadOnly();
    }

    private static ICollection<FontMatch2> GroupSources(string directory, string pattern)
    {
        List<FontMatch2> list = new List<FontMatch2>();
        // Uses the same hash-keyed grouping as GroupByHash, but over the faces found by the
        // directory and pattern search.
        foreach (IGrouping<int, FontFace> grouping in FontReader.EnumerateFontsInDirectory(directory, pattern).Select(T => new FontFace(T))
                    .GroupBy(T => T.GetFamilyName().ToLowerInvariant().GetHashCode()))
        {
            list.Add(new FontMatch2(grouping.First().GetFamilyName(), grouping.ToArray()));
        }
        return list.AsReadOnly();
    }

    public static ICollection<FontMatch2> GetPrimaryEntries()
    {
        return primaryEntries.Value;
    }

    public static ICollection<FontMatch2> GetSecondaryEntries()
    {
        return secondaryEntries.Value;
    }

    public static ICollection<FontMatch> GetPrimaryLinks()
    {
        return primaryLinks.Value;
    }

    public static ICollection<FontMatch> GetSecondaryLinks()
    {
        return secondaryLinks.Value;
    }

    public static ICollection<FontMatch2> FindEntries(string path)
    {
        string requestedPath = path;
        // A null or empty path falls back to the working directory, which is then made absolute
        // like any other path.
        if (string.IsNullOrEmpty(requestedPath))
        {
            requestedPath = Directory.GetCurrentDirectory();
        }
        requestedPath = Path.GetFullPath(requestedPath);
        // Each known font path is made absolute and compared ignoring case. A path outside that
        // set is read on its own, so a lone font file in some other folder yields only that file's
        // families.
        if (!FontSources.GetFontPaths().Any(T => requestedPath.Equals(Path.GetFullPath(T), StringComparison.InvariantCultureIgnoreCase)))
        {
            return GroupPaths(new string[1] { requestedPath });
        }
        // A known source path gets a fresh regrouping of all installed fonts, not the cached
        // primary entries.
        return GroupByName();
    }

    public static ICollection<FontMatch2> FindSources(string directory, string pattern)
    {
        return GroupSources(directory, pattern);
    }

    public static ICollection<FontMatch> FindLinks(string path)
    {
        // Flattens every group's faces through GetFaceInfos into one read-only list, and the
        // groups are rebuilt on each call.
        return FindEntries(path).SelectMany(T => T.GetFaceInfos()).ToList()
            .AsReadOnly();
    }

    public static ICollection<FontMatch> FindSourceLinks(string directory, string pattern)
    {
        return FindSources(directory, pattern).SelectMany(T => T.GetFaceInfos())
            .ToList()
            .AsReadOnly();
    }
}
