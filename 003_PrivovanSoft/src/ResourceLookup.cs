/*
 * Finds embedded resources by name pattern. FindResources first yields matching manifest resources
 * as openers, then, when a package resource is present, yields matching entries read from it with
 * an absolute Uri. GetResourceStreams picks a suffix from the executing assembly's name and yields
 * each matching resource fully GZip-decompressed into memory. Both are lazy, so resources are read
 * only as the caller enumerates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;

internal static partial class ResourceLookup
{
    internal static IEnumerable<(Func<Stream> Open, Uri Uri)> FindResources(string assemblyName, string path, string extension)
    {
        var name = assemblyName;
        if (string.IsNullOrEmpty(name))
            name = Assembly.GetEntryAssembly().GetName().Name;

        // An ordinal prefix test on the full name, so the first loaded assembly whose full name
        // starts with name wins, including longer names that merely begin with it.
        var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a =>
            a.FullName.StartsWith(name, StringComparison.Ordinal));
        if (assembly == null)
            yield break;

        // Slashes become dots and outer dots are trimmed: "Images/Icons/" becomes "Images.Icons";
        // extension goes into the pattern unescaped, so it is read as regex text.
        path = path.Replace('\\', '.').Replace('/', '.').Trim('.');
        var separator = Messages.Get(-835711307);
        var escapedSeparator = Messages.Get(-835555565);
        var prefix = !string.IsNullOrWhiteSpace(path) ? name + separator + path : name;
        var reg = new Regex(@"(\.)(" + prefix.Replace(separator, escapedSeparator) + ")(" + extension + ")",
            RegexOptions.IgnoreCase);

        var resources = assembly.GetManifestResourceNames();
        foreach (var resourceName in resources.Where(s => reg.IsMatch(s)))
        {
            // Each opener calls GetManifestResourceStream afresh, so every call returns a new
            // stream; these items carry no Uri.
            yield return (() => assembly.GetManifestResourceStream(resourceName), null);
        }

        var packageName = name + Messages.Get(-835555529);
        if (!resources.Any(s => s.EndsWith(Messages.Get(-835555529), StringComparison.Ordinal)))
            yield break;

        // Reading the property only forces PackUriHelper's static initialization, which registers
        // the pack URI scheme with Uri; the value itself is discarded.
        _ = PackUriHelper.UriSchemePack;
        if (!string.IsNullOrEmpty(path))
            reg = new Regex(@"(\.)(" + path.Replace(separator, escapedSeparator) + ")(" + extension + ")",
                RegexOptions.IgnoreCase);
        else
            reg = new Regex(Messages.Get(-835555544) + extension + ")", RegexOptions.IgnoreCase);

        using (var packageStream = assembly.GetManifestResourceStream(packageName))
        using (var reader = new ResourceReader(packageStream))
        {
            foreach (var key in reader.Cast<DictionaryEntry>().Select(e => (string)e.Key))
            {
                // Keys are unescaped and slashes turned into dots so they match the same dotted
                // pattern as manifest names.
                if (!reg.IsMatch(Uri.UnescapeDataString(key).Replace('/', '.')))
                    continue;

                reader.GetResourceData(key, out _, out var data);
                // The first four bytes of the data are skipped, so entries with nothing after them
                // are dropped.
                if (data.Length <= 4)
                    continue;

                var uri = new Uri(Messages.Get(-835555493) + name + Messages.Get(-835555463) + key, UriKind.Absolute);
                var content = new MemoryStream(data, 4, data.Length - 4);
                // The opener returns the same MemoryStream on every call, so a second call sees
                // the position the first reader left.
                yield return (() => content, uri);
            }
        }
    }

    internal static IEnumerable<Stream> GetResourceStreams(string name)
    {
        var executingAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        var postfix = DefaultResourceSuffix;
        // Checks run in order and the first substring hit wins: a name containing both "pdf" and
        // "calc" gets the Exceptions_2 suffix.
        if (executingAssemblyName.ToLower().IndexOf("system") > -1)
            postfix = ".Exceptions_0.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("text") > -1)
            postfix = ".Exceptions_1.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("calc") > -1)
            postfix = ".Exceptions_2.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("pdf") > -1)
            postfix = ".Exceptions_3.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("rtf") > -1)
            postfix = ".Exceptions_4.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("html") > -1)
            postfix = ".Exceptions_5.fidx";
        else if (executingAssemblyName.ToLower().IndexOf("img") > -1)
            postfix = ".Exceptions_6.fidx";

        var assembly = GetResourceAssembly();
        var escapedPostfix = postfix.Replace(Messages.Get(-835711307), Messages.Get(-835555565));
        var ending = $@"(\.)({escapedPostfix})({name})";
        var reg = new Regex(ending, RegexOptions.IgnoreCase);

        var resources = assembly.GetManifestResourceNames();
        var resFiles = resources.Where(s => reg.IsMatch(s));

        foreach (var resFile in resFiles)
        {
            using (var stream = assembly.GetManifestResourceStream(resFile))
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
            {
                var buffer = new MemoryStream();
                gzip.CopyTo(buffer);
                // ToArray copies the decompressed bytes, so the yielded stream starts at position
                // zero and outlives the resource and GZip streams, which close when enumeration
                // advances.
                yield return new MemoryStream(buffer.ToArray());
            }
        }
    }
}
