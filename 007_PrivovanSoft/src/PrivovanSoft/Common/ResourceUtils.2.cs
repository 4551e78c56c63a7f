/*
 * Finds resources in a loaded assembly by building a case-insensitive regex from the assembly
 * name, an optional folder and a file-name pattern. EnumerateResourceEntries first yields stream
 * factories for matching manifest resources, each with a null Uri. When a resource with a
 * particular name suffix is present, it also reads one bundled resource set and yields in-memory
 * streams with absolute Uris. ReadCompressedResource picks a resource prefix from the executing
 * assembly's name and gunzips each matching resource into memory. Both methods are lazy, so
 * nothing runs until the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PrivovanSoft.Common
{
    internal static partial class ResourceUtils
    {
        public static IEnumerable<(Func<Stream> Data, Uri Reference)> EnumerateResourceEntries
        (
            string assemblyName = null,
            string folder = null,
            string patternFileName = null
        )
        {
            // An empty or null name falls back to the simple name of the entry assembly.
            if (string.IsNullOrEmpty(assemblyName))
                assemblyName = Assembly.GetEntryAssembly().GetName().Name;

            // Takes the first loaded assembly whose full name starts with the name; if none is
            // loaded, the sequence is empty.
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(t => t.FullName.StartsWith(assemblyName));
            if (assembly == null)
                yield break;

            // Converts path separators to dots and strips outer dots, for example "img/icons/"
            // becomes "img.icons".
            folder = folder?.Replace('\\', '.').Replace('/', '.').Trim('.');

            string prefix;
            if (!string.IsNullOrWhiteSpace(folder))
                prefix = assemblyName + EmbeddedStrings.GetString(-1352013666) + folder;
            else
                prefix = assemblyName;
            // patternFileName is inserted into the regex as is, so its metacharacters act as regex
            // syntax; a null pattern adds nothing.
            var folderPattern = new Regex(EmbeddedStrings.GetString(-1351907163) + prefix.Replace(EmbeddedStrings.GetString(-1352013666), EmbeddedStrings.GetString(-1351907109)) + EmbeddedStrings.GetString(-1351907120) + patternFileName + EmbeddedStrings.GetString(-1351907074), RegexOptions.IgnoreCase);

            var resourceNames = assembly.GetManifestResourceNames();
            // Backslashes are turned into '/' before each name is tested against the regex.
            var embeddedResources = resourceNames.Where(x => folderPattern.IsMatch(x.Replace('\\', '/')));
            
            foreach (var embedded in embeddedResources)
            {
                // Each call of the factory opens a new stream that the caller must dispose. The
                // null Uri marks a direct manifest resource.
                yield return (() => assembly.GetManifestResourceStream(embedded), null);
            }

            var manifestResourceName = assemblyName + EmbeddedStrings.GetString(-1351907081);
            // The check accepts any resource with the suffix, but the one opened below is always
            // assemblyName plus that suffix.
            if (!resourceNames.Any(x => x.EndsWith(EmbeddedStrings.GetString(-1351907081), StringComparison.OrdinalIgnoreCase)))
                yield break;
            
            #region Single file application

            // Reading this field forces PackUriHelper's static setup, which registers the pack URI
            // scheme before absolute Uris are built below.
            _ = PackUriHelper.UriSchemePack;

            // Entry names are unescaped and their '/' replaced with '.' before matching, so the
            // folder is written in dotted form here as well.
            var patternResource = !string.IsNullOrEmpty(folder) ? new Regex(EmbeddedStrings.GetString(-1351907163) + folder.Replace(EmbeddedStrings.GetString(-1352013666), EmbeddedStrings.GetString(-1351907109)) + EmbeddedStrings.GetString(-1351907120) + patternFileName + EmbeddedStrings.GetString(-1351907074), RegexOptions.IgnoreCase) : new Regex(EmbeddedStrings.GetString(-1351907102) + patternFileName + EmbeddedStrings.GetString(-1351907074), RegexOptions.IgnoreCase);

            // The reader and the resource stream are disposed when enumeration ends or is
            // abandoned; the yielded MemoryStreams wrap byte arrays, not the reader.
            using var zipStream = assembly.GetManifestResourceStream(manifestResourceName);
            using var zipReader = new System.Resources.ResourceReader(zipStream);

            foreach (var name in zipReader.Cast<DictionaryEntry>().Select(x => (string)x.Key))
            {
                if (!patternResource.IsMatch(Uri.UnescapeDataString(name).Replace('/', '.')))
                    continue;

                // Entries of 4 bytes or fewer are skipped; the rest lose their first 4 bytes, so a
                // 100-byte entry yields a 96-byte stream.
                zipReader.GetResourceData(name, out var type, out var bytes);
                if (bytes.Length <= 4)
                    continue;

                const int skip = 4;
                var reference = new Uri(EmbeddedStrings.GetString(-1351906541) + assemblyName + EmbeddedStrings.GetString(-1351906507) + name, UriKind.Absolute);
                var stream = new MemoryStream(bytes, skip, bytes.Length - skip);

                // Unlike the first loop, this factory returns the same stream instance on every
                // call, so its read position is shared.
                yield return (() => stream, reference);
            }

            #endregion
        }

        /// <summary>
        /// The resource prefix is chosen by substring tests on the lower-cased executing-assembly
        /// name, in order, and the first match wins; several branches give the same name, and
        /// resourcePrefix is used if none match.
        /// </summary>
        private static IEnumerable<Stream> ReadCompressedResource(string pattern)
        {
            var resourceName = resourcePrefix;
            if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906525)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906487);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906459)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906411);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906386)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906338);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906309)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906321);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1352034928)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906321);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1352020037)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906798);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906770)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906782);
            else if (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906752)) > -1)
                resourceName = EmbeddedStrings.GetString(-1351906321);
            var zipAssembly = GetOwnAssembly();

            var regEx = new Regex(EmbeddedStrings.GetString(-1351907163) + resourceName.Replace(EmbeddedStrings.GetString(-1352013666), EmbeddedStrings.GetString(-1351907109)) + EmbeddedStrings.GetString(-1351907120) + pattern + EmbeddedStrings.GetString(-1351907074), RegexOptions.IgnoreCase);
            var resourceNames = zipAssembly.GetManifestResourceNames();
            var embeddedResources = resourceNames.Where(x => regEx.IsMatch(x));
            
            foreach (var embedded in embeddedResources)
            {
                // Both streams are disposed at the end of each iteration, after the consumer
                // resumes; the yielded stream does not depend on them.
                using var gzStream = zipAssembly.GetManifestResourceStream(embedded);
                using var uncompressedStream = new GZipStream(gzStream, CompressionMode.Decompress);

                var ms = new MemoryStream();
                uncompressedStream.CopyTo(ms);

                var decompressedByteArray = ms.ToArray();
                // A fresh MemoryStream over the array starts at position 0, while ms is left at
                // its end after CopyTo.
                var decompressedStream = new MemoryStream(decompressedByteArray);

                yield return decompressedStream;
            }
        }
    }
}
